using System;
using UnityEngine;

namespace Velterel.View.Popups
{
	public class AboutUs : MonoBehaviour, IPopup
	{
		private Action<object> _onFinish;

		void IPopup.Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData)
		{
			_onFinish = OnFinish;
		}

		public void OnClose()
		{
			_onFinish(null);
		}

		public void HandleAndroidBackButtonPressed()
		{
			OnClose();
		}
	}
}
