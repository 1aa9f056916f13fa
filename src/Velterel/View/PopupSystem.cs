/*
 * Singleton created on first use that keeps a stack of popups. Show loads a prefab by type from a
 * UI or game path and parents it here. It tracks the prefab's IPopup until the popup reports a
 * result, then removes and destroys it and passes the result on. Android back goes to the newest
 * open popup.
 */
using System;
using System.Collections.Generic;
using Velterel.Constants;
using Velterel.View.Popups;
using UnityEngine;

namespace Velterel.View
{
	public class PopupSystem : MonoBehaviour
	{
		private static PopupSystem _instance;

		private readonly List<IPopup> _popups = new List<IPopup>();

		public static PopupSystem Instance
		{
			get
			{
				if(_instance == null)
				{
					// If that object is destroyed, Unity's equality reads it as null, and a new
					// one is made on the next use.
					_instance = new GameObject("Popups").AddComponent<PopupSystem>();
				}
				return _instance;
			}
		}

		public bool IsCrossOfferNow
		{
			get { return _popups.Exists(popup => popup is CrossAppOffer); }
		}

		public bool IsAnyPopupNow()
		{
			return _popups.Count > 0;
		}

		public void Show(PopupType type, object data, Action<object> onFinish, bool isUIPopup)
		{
			string path = isUIPopup ? UIPrefabPathes.Popups.GetFor(type) : GamePrefabPathes.Popups.GetFor(type);
			GameObject popupObject = Instantiate(Resources.Load<GameObject>(path));
			popupObject.transform.SetParent(transform, false);

			IPopup popup = popupObject.GetComponent(typeof(IPopup)) as IPopup;
			_popups.Add(popup);
			popup.Show(transform, result =>
			{
				_popups.Remove(popup);
				Destroy(popupObject);

				if(onFinish != null)
				{
					onFinish(result);
				}
			}, data);
		}

		public void HandleAndroidBackButtonPressed()
		{
			if(_popups.Count > 0)
			{
				_popups[_popups.Count - 1].HandleAndroidBackButtonPressed();
			}
		}
	}
}
