/*
 * Shows one offer as a list cell. Init stores the offer, fills the localized texts and starts a
 * coroutine that loads the offer's PNG into the image. A click leads to the store directly if the
 * app is installed, otherwise through a parental gate popup. The item owns the loaded texture and
 * destroys it with itself.
 */
using System;
using System.Collections;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.OfferItems
{
	public class OfferItem : MonoBehaviour
	{
		[SerializeField] private Text _textTop;
		[SerializeField] private Text _textBottom;
		[SerializeField] private Text _textRating;
		[SerializeField] private Image _image;

		/// <summary>
		/// The sprite is always cut from this fixed rectangle at the origin, whatever size the
		/// loaded texture has.
		/// </summary>
		private static Rect SpriteRect = new Rect(0, 0, 1030, 394);
		private static Vector2 SpritePivot = new Vector2(0.5f, 0.5f);

		private RectTransform _rectTransform;
		private Offer _offer;
		private Texture2D _texture;

		public void OnDownloadClick()
		{
			AnalyticsService.Log("OffersItemGoStore", _offer.Id, string.Empty);
			
			//check if already installed
			if(MobileApplicationsWrapper.IsAppInstalled(_offer.BundleId))
			{
				AnalyticsService.Log("OffersItemGoStore", _offer.Id, string.Empty);
				ContentService.OpenStoreUrl(_offer.StoreUrl);
			}
			else
			{
				// If a popup is already showing, the click does nothing beyond the first analytics
				// log.
				if(!PopupSystem.Instance.IsAnyPopupNow())
				{
					PopupSystem.Instance.Show(PopupType.ParentalGate, null, (result) =>
					{
						if((bool) result)
						{
							AnalyticsService.Log("OffersItemParentalGateSuccess", _offer.Id, string.Empty);
							AnalyticsService.Log("OffersItemGoStore", _offer.Id, string.Empty);
							ContentService.OpenStoreUrl(_offer.StoreUrl);
						}
						else
						{
							AnalyticsService.Log("OffersItemParentalGateFail", _offer.Id, string.Empty);
						}
					}, true);
				}
			}
		}

		public void OnImageClick()
		{
			// Forwards only when the world x is strictly between 480 and 1440. For example, 500
			// opens the store flow and 1500 is ignored.
			if(_rectTransform.position.x > 480)
			{
				if(_rectTransform.position.x < 1440)
				{
					OnDownloadClick();
				}
			}
		}

		/// <summary>
		/// Must run before any click, since the click handlers read _offer and _rectTransform.
		/// </summary>
		public void Init(Offer offer)
		{
			_offer = offer;
			_rectTransform = gameObject.transform as RectTransform;

			InitTexts();
			InitImage();
		}

		private void InitTexts()
		{
			_textTop.text = LocalizationModel.GetStringFor(_offer.Top);
			_textBottom.text = LocalizationModel.GetStringFor(_offer.Bottom);
			_textRating.text = _offer.Rating;
		}

		private void InitImage()
		{
			StartCoroutine(LoadImageCoroutine());
		}

		private IEnumerator LoadImageCoroutine()
		{
			var path = Application.persistentDataPath + "/Offers/" + _offer.Id + ".png";
			// A copy in persistent data is preferred; the bundled streaming assets copy is the
			// fallback.
			if (!System.IO.File.Exists(path))
			{
				path = Application.streamingAssetsPath + "/Offers/" + _offer.Id + ".png";
			}

			var filePrefix = "file://";
			// WWW loads by URL, so a plain file path gets the file scheme; a path already
			// containing it is left as is.
			if (!path.Contains(filePrefix))
			{
				path = filePrefix + path;
			}

			WWW www = new WWW(path);
			yield return www;

			// On error, the image keeps its current sprite and _texture stays null.
			if (string.IsNullOrEmpty(www.error))
			{
				_texture = www.texture;
				_image.sprite = Sprite.Create(_texture, SpriteRect, SpritePivot);
			}
			www.Dispose();
		}

		private void OnDestroy()
		{
			// Textures are not freed along with the GameObject, so this item destroys the one it
			// loaded.
			if (_texture != null)
			{
				Destroy(_texture);
			}
		}
	}
}
