/*
 * Base UI view with empty virtual hooks for start parameters and Android back; subclasses override
 * what they need.
 */
using strange.extensions.mediation.impl;

namespace Velterel.View
{
	public class BaseViewUI : EventView
	{
		public virtual void StartWith(object parameters)
		{
		}

		public virtual void HandleAndroidBackButtonPressed()
		{
		}
	}
}
