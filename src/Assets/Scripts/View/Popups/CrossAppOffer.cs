using System;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.OfferItems;
using UnityEngine;

namespace Velterel.View.Popups
{
	public class CrossAppOffer : MonoBehaviour, IPopup
	{
		[SerializeField] private OfferItem _offerItem;
		[SerializeField] private GameObject _facebook;

		private Action<object> _onFinish;
		private Offer _offer;

		void IPopup.Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData)
		{
			_onFinish = OnFinish;
			_offer = extraData as Offer;

			_offerItem.gameObject.SetActive(_offer != null);
			_facebook.SetActive(_offer == null);
			if(_offer != null)
			{
				_offerItem.Init(_offer);
			}
		}

		public void OnDownloadClick()
		{
			string url = _offer != null ? _offer.StoreUrl : ContentModel.FacebookLink;
			PopupSystem.Instance.Show(PopupType.ParentalGate, null, result =>
			{
				if((bool) result)
				{
					ContentService.OpenStoreUrl(url);
					OnClose();
				}
			}, true);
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
