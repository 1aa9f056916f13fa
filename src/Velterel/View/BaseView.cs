/*
 * Base screen view with empty virtual hooks for starting with a UI view and parameters, and for
 * Android back.
 */
using strange.extensions.mediation.impl;

namespace Velterel.View
{
	public class BaseView : EventView
	{
		public virtual void StartWith(BaseViewUI viewUI, object parameters)
		{
		}

		public virtual void HandleAndroidBackButtonPressed()
		{
		}
	}
}
