/*
 * Popup that shows the offer item when extraData is an Offer, and the Facebook block otherwise.
 * Download opens a parental gate first. Only a true result opens the offer's store link, or the
 * Facebook link, and closes this popup. Close and Android back report null when the group is
 * interactable.
 */
using System;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.OfferItems;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.Popups
{
	public class CrossAppOffer : MonoBehaviour, IPopup
	{
		[SerializeField] private OfferItem _offerItem;
		[SerializeField] private GameObject _facebook;

		private Action<object> _onFinish;
		private CanvasGroup _canvasGroup;
		private Offer _offer;

		void IPopup.Show(Transform gamePopupsRoot, Action<object> OnFinish, object extraData)
		{
			_onFinish = OnFinish;
			_offer = extraData as Offer;
			_canvasGroup = GetComponent<CanvasGroup>();
			FadingUtil.FadeIn(_canvasGroup, this, 0.5f);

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
			// While the gate is open it is the newest popup, so Android back reaches the gate and
			// not this offer.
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
