/*
 * Wires the app's StrangeIoC context: each model and service interface gets one shared
 * implementation, screen and content events map to the commands that handle them, and each view
 * type gets its mediator. Commands and mediators receive these bindings by injection.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;
using Velterel.Controller;
using Velterel.Model;
using Velterel.Service;
using Velterel.View;

namespace Velterel.Management
{
  public class AppContext : MVCSContext
  {
    public AppContext(MonoBehaviour view) : base(view)
    {
    }

    protected override void mapBindings()
    {
      // ToSingleton means every injection of the interface receives the same instance.
      injectionBinder.Bind<IContentModel>().To<ContentModel>().ToSingleton();
      injectionBinder.Bind<ILocalizationModel>().To<LocalizationModel>().ToSingleton();
      injectionBinder.Bind<ILocalNotificationsModel>().To<LocalNotificationsModel>().ToSingleton();
      injectionBinder.Bind<IAdMobRulesModel>().To<AdMobRulesModel>().ToSingleton();

      injectionBinder.Bind<IContentService>().To<ContentService>().ToSingleton();
      injectionBinder.Bind<ILocalNotificationsService>().To<LocalNotificationsService>().ToSingleton();
      injectionBinder.Bind<IPopupNotificationsService>().To<PopupNotificationsService>().ToSingleton();
      injectionBinder.Bind<IAnalyticsService>().To<AnalyticsService>().ToSingleton();
      injectionBinder.Bind<ISoundService>().To<SoundService>().ToSingleton();

      // Once removes the start binding after its first run, so START triggers the command a single
      // time.
      commandBinder.Bind(ContextEvent.START).To<StartCommand>().Once();
      commandBinder.Bind(ScreensEvent.MainViewStarted).To<ShowGameCoverCommand>();
      commandBinder.Bind(ScreensEvent.WantOpenHome).To<ShowHomeCommand>();
      commandBinder.Bind(ScreensEvent.WantOpenLetters).To<ShowLettersCommand>();
      commandBinder.Bind(ScreensEvent.WantOpenOffers).To<ShowOffersCommand>();
      commandBinder.Bind(ScreensEvent.WantOpenSettings).To<ShowSettingsCommand>();
      commandBinder.Bind(ScreensEvent.WantPlaySongVideo).To<PlaySongVideoCommand>();
      commandBinder.Bind(ScreensEvent.LanguageConfirmed).To<SaveLanguageCommand>();
      commandBinder.Bind(ContentEvent.ApplicationResumed).To<CheckDeviceInstalledCommand>();

      // When a view of the bound type registers with the context, a mediator of the paired type is
      // created and injected for it.
      mediationBinder.Bind<MainView>().To<MainMediator>();
      mediationBinder.Bind<GameCoverView>().To<GameCoverMediator>();
      mediationBinder.Bind<HomeView>().To<HomeMediator>();
      mediationBinder.Bind<LettersView>().To<LettersMediator>();
      mediationBinder.Bind<OffersUIView>().To<OffersUIMediator>();
      mediationBinder.Bind<SettingsUIView>().To<SettingsUIMediator>();
    }
  }
}
