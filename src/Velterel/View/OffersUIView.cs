using Velterel.Constants;
using Velterel.Controller;
using static Velterel.Controller.ScreensEventPayloads;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.OfferItems;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View
{
	/// <summary>
	/// Horizontal list of offers. The scroll position survives reopening only when the screen is
	/// left through the settings button.
	/// </summary>
	public class OffersUIView : FadingEventView
	{
		[SerializeField] private LayoutElement _layoutElementSpaceLeft;
		[SerializeField] private LayoutElement _layoutElementSpaceRight;
		[SerializeField] private Transform _itemsContainer;
		[SerializeField] private ScrollRect _scrollRect;
		/// <summary>
		/// Static so it outlives this view instance. OnGearClick stores it, StartWith restores it
		/// and OnBackClick clears it.
		/// </summary>
		private static float ScrollPosition = 0;
		
		public void OnBackClick()
		{
			ScrollPosition = 0;
			AnalyticsService.Log("OffersBackTap", string.Empty, string.Empty);
			dispatcher.Dispatch(ScreensEvent.WantOpenHome, new OpenHome(true));
		}

		public void OnGearClick()
		{
			ScrollPosition = _scrollRect.horizontalNormalizedPosition;
			AnalyticsService.Log("OffersSettingsTap", string.Empty, string.Empty);
			dispatcher.Dispatch(ScreensEvent.WantOpenSettings);
		}

		public void OnVelterelClick()
		{
			//the aboutus popup will be used to locate, so than closing of it we should use open event to relocate location and state and then close events will work
			AnalyticsService.HandleOffersClosed();
			
			AnalyticsService.Log("OffersAboutUsTap", string.Empty, string.Empty);
			// The location is switched before the popup opens. The close callback switches it back
			// and restarts the offers session.
			AnalyticsService.CurrentLocation = AnalyticsService.Location.AboutUs;
			PopupSystem.Instance.Show(PopupType.AboutUs, null, (data) =>
			{
				AnalyticsService.CurrentLocation = AnalyticsService.Location.Offers;
				AnalyticsService.HandleOffersStarted();
			}, true);
		}

		public override void HandleAndroidBackButtonPressed()
		{
			if(!PopupSystem.Instance.IsAnyPopupNow())
			{
				OnBackClick();
			}
		}

		public override void StartWith(object parameters)
		{
			InitSpaces();
			AddOffers();
			// Applied after AddOffers so the content already has its full width when the
			// normalized position is set.
			_scrollRect.horizontalNormalizedPosition = ScrollPosition;
		}

		protected override void Start()
		{
			base.Start();

			AnalyticsService.Log("OffersOpened", string.Empty, string.Empty);
			//the aboutus popup will be used to locate, so than closing of it we should use open event to relocate location and state and then close events will work
			AnalyticsService.HandleOffersStarted();

			FadeIn(1f, 0f);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			//to be called also on android close event
			AnalyticsService.HandleOffersClosed();
		}

		/// <summary>
		/// Side spacers centre a single offer. Example: a width of 2000 gives (2000 - 1150) / 2 -
		/// 105 = 320 on each side. Integer division drops half pixels.
		/// </summary>
		private void InitSpaces()
		{
			var rectTransform = transform as RectTransform;
			int width = (int)rectTransform.rect.width;
			const int offerWidth = 1150;
			const int spacing = 105;
			int space = (width - offerWidth) / 2 - spacing;

			_layoutElementSpaceLeft.minWidth = space;
			_layoutElementSpaceRight.minWidth = space;
		}

		private void AddOffers()
		{
			OfferItem offerItemPrefab = Resources.Load<OfferItem>(UIPrefabPathes.OfferItem);
			Offer[] offers = ContentModel.GetOffers();
			for(int i = 0; i < offers.Length; i++)
			{
				OfferItem itemInstance = Instantiate(offerItemPrefab);
				itemInstance.Init(offers[i]);
				itemInstance.gameObject.transform.SetParent(_itemsContainer, false);
			}
			// New items are appended at the end of the container, so the right spacer is moved
			// back behind them.
			_layoutElementSpaceRight.transform.SetAsLastSibling();
		}
	}
}
