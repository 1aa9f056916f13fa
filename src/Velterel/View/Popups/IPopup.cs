/*
 * Show gets PopupSystem's root, a callback that closes and destroys the popup, and extra data.
 */
using System;
using UnityEngine;

namespace Velterel.View.Popups
{
	public interface IPopup
	{
		void Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData);
		void HandleAndroidBackButtonPressed();
	}
}
