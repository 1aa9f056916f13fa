/*
 * Popup that starts FadingUtil.FadeIn when shown. On close or Android back it reports null to
 * PopupSystem, which destroys it. Close is ignored while the canvas group is not interactable.
 */
using System;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.Popups
{
	public class AboutUs : MonoBehaviour, IPopup
	{
		private Action<object> _onFinish;
		private CanvasGroup _canvasGroup;

		void IPopup.Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData)
		{
			_onFinish = OnFinish;
			_canvasGroup = GetComponent<CanvasGroup>();
			FadingUtil.FadeIn(_canvasGroup, this, 0.5f);
		}

		public void OnClose()
		{
			if(_canvasGroup.interactable)
			{
				_onFinish(null);
			}
		}

		public void HandleAndroidBackButtonPressed()
		{
			OnClose();
		}
	}
}
