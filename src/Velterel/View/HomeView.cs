/*
 * Drives the home screen. Each button logs an analytics event and then, unless a popup is open,
 * dispatches a screen request, opens an opportunities overlay, or sends the player to a store
 * page. Offers and the store link sit behind a parental-gate popup whose boolean result decides
 * whether to go on. StartWith sets up ads and the tab each time the screen opens, while Start and
 * OnDestroy pair the install-check subscription and the home analytics session.
 */
using Velterel.Constants;
using Velterel.Controller;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.HomeSubviews;
using UnityEngine;

namespace Velterel.View
{
  public class HomeView : BaseView
  {
    private const string ABCToylandUrl = "https://play.google.com/store/apps/details?id=com.velterel.abct";

    [SerializeField] private TabSubview _tabSubview;

    [SerializeField] private GameObject _abctButtonWantLoad;
    [SerializeField] private GameObject _abctButtonLoaded;

    /// <summary>
    /// Non-null only while the opportunities overlay exists; its OnFinish callback resets it.
    /// </summary>
    private OpportunityView _opportunityView;

    public void OnBurgerClick()
    {
      AnalyticsService.Log("HomeBurgerTap", string.Empty, string.Empty);

      if (!PopupSystem.Instance.IsAnyPopupNow())
      {
        PopupSystem.Instance.Show(PopupType.ParentalGate, null, result =>
        {
          // The popup result is cast to bool, so the gate must return a bool.
          if ((bool) result)
          {
            dispatcher.Dispatch(ScreensEvent.WantOpenOffers);
          }
        }, true);
      }
    }

    public void OnTabClick()
    {
      AnalyticsService.Log("HomeMoreFunTap", string.Empty, string.Empty);

      // Works only while the tab is active. OpenOpportunities also ignores calls while the overlay
      // already exists.
      if (_tabSubview.IsActive && !PopupSystem.Instance.IsAnyPopupNow())
      {
        _tabSubview.Hide();
        OpenOpportunities();
      }
    }

    public void OnVideoClick()
    {
      AnalyticsService.Log("HomeVideoTap", string.Empty, string.Empty);

      if (!PopupSystem.Instance.IsAnyPopupNow())
      {
        dispatcher.Dispatch(ScreensEvent.WantPlaySongVideo);
      }
    }

    public void OnLettersClick()
    {
      AnalyticsService.Log("HomeCollectiblesTap", string.Empty, string.Empty);

      if (!PopupSystem.Instance.IsAnyPopupNow())
      {
        dispatcher.Dispatch(ScreensEvent.WantOpenLetters);
      }
    }

    public void OnGameClick()
    {
      AnalyticsService.Log("HomeABCToylandTap", string.Empty, string.Empty);

      // When the app is already installed, the store page opens without the gate and without the
      // popup check. The bundle id comes from the offer found for the store URL.
      if (MobileApplicationsWrapper.IsAppInstalled(
        ContentModel.GetOfferByUrl(ABCToylandUrl).BundleId))
      {
        AnalyticsService.Log("HomeABCToylandGoStore", string.Empty, string.Empty);
        ContentService.OpenStoreUrl(ABCToylandUrl);
      }
      else if(!PopupSystem.Instance.IsAnyPopupNow())
      {
        PopupSystem.Instance.Show(PopupType.ParentalGate, null, result =>
        {
          if ((bool) result)
          {
            AnalyticsService.Log("HomeABCToylandParentalGateSuccess", string.Empty, string.Empty);
            AnalyticsService.Log("HomeABCToylandGoStore", string.Empty, string.Empty);
            ContentService.OpenStoreUrl(ABCToylandUrl);
            // After the gate is passed, the buttons switch to the opened state at once rather than
            // waiting for the next content check.
            _abctButtonLoaded.SetActive(true);
            _abctButtonWantLoad.SetActive(false);
          }
          else
          {
            AnalyticsService.Log("HomeABCToylandParentalGateFail", string.Empty, string.Empty);  
          }
        }, true);
      }
    }

    public override void StartWith(BaseViewUI viewUI, object parameters)
    {
      AdMobService.RequestInterstitial();

      if (AdMobRulesModel.IsAdMobNeedShown())
      {
        AdMobRulesModel.MarkAdMobAsShown();
        // Invoke finds the method by its name string, so renaming ShowAdMobWithDelay breaks the
        // delayed show. The ad is marked as shown before it appears.
        Invoke("ShowAdMobWithDelay", 0.5f);
      }

      // parameters must be a ScreensEventPayloads.OpenHome. The tab appears only when requested
      // and no cross-offer popup is on screen.
      var parsedParams = (ScreensEventPayloads.OpenHome) parameters;
      _tabSubview.UpdateState(parsedParams.ShowTab && !PopupSystem.Instance.IsCrossOfferNow);

      UpdateABCTButtonView();

      AnalyticsService.Log("HomeOpened", string.Empty, string.Empty);
    }

    public override void HandleAndroidBackButtonPressed()
    {
      if (!PopupSystem.Instance.IsAnyPopupNow() && _opportunityView != null)
      {
        _opportunityView.HandleAndroidBackButtonPressed();
      }
    }

    protected override void Start()
    {
      base.Start();
      // The event is reached through the type, so the handler outlives this view unless OnDestroy
      // removes it; the two lines must stay paired.
      ContentModel.OnCheckedDeviceInstalled += UpdateABCTButtonView;
      AnalyticsService.HandleHomeStarted();
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      ContentModel.OnCheckedDeviceInstalled -= UpdateABCTButtonView;
      AnalyticsService.HandleHomeClosed();
    }

    private void OpenOpportunities()
    {
      if (_opportunityView == null)
      {
        // Analytics treat the overlay as leaving home, and OnFinish restores the Home location and
        // restarts the home session.
        AnalyticsService.CurrentLocation = AnalyticsService.Location.Opportunities;
        AnalyticsService.HandleHomeClosed();
        var prefab = Resources.Load<OpportunityView>(GamePrefabPathes.Opportunity);
        _opportunityView = Object.Instantiate(prefab);
        // Passing false keeps the prefab's local layout under this view.
        _opportunityView.gameObject.transform.SetParent(gameObject.transform, false);

        _opportunityView.OnFinish = () =>
        {
          Object.Destroy(_opportunityView.gameObject);
          _opportunityView = null;
          AnalyticsService.CurrentLocation = AnalyticsService.Location.Home;
          AnalyticsService.HandleHomeStarted();
        };
      }
    }

    private void UpdateABCTButtonView()
    {
      // The loaded button shows once the store URL has been opened before; otherwise the want-load
      // button shows.
      var wasAppOpened = ContentModel.IsUrlOpened(ABCToylandUrl);
      _abctButtonLoaded.SetActive(wasAppOpened);
      _abctButtonWantLoad.SetActive(!wasAppOpened);
    }

    private void ShowAdMobWithDelay()
    {
      AdMobService.ShowAdMob();
    }
  }
}
