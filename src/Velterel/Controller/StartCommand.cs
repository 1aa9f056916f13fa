/*
 * Runs the app's startup sequence, initialising the ad-rule counters, localization, stored
 * content, analytics, local notifications, sound and popup notifications, then builds the main
 * view under the context view. The order matters where a later step reads state an earlier one
 * loads; content, for example, must be loaded before installed apps are checked.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.View;
using Velterel.Model;
using Velterel.Service;

namespace Velterel.Controller
{
	public class StartCommand : EventCommand
	{
		[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
		public GameObject ContextView{get;set;}
		
		[Inject]
		public IContentModel ContentModel { get; set; }
		
		[Inject]
		public IContentService ContentService { get; set; }

		[Inject]
		public IPopupNotificationsService PopupNotificationsService { get; set; }
	
		[Inject]
		public IAnalyticsService Analytics { get; set; }

	    [Inject]
	    public ILocalNotificationsService LocalNotificationService { get; set; }

	    [Inject]
	    public ILocalNotificationsModel LocalNotificationsModel { get; set; }
		
		[Inject]
		public ILocalizationModel LocalizationModel { get; set; }

		[Inject]
		public IAdMobRulesModel AdMobRulesModel { get; set; }

		[Inject]
		public ISoundService SoundService { get; set; }
		
		public override void Execute()
		{
			AdMobRulesModel.Init();
			
			LocalizationModel.Init();

			// Load fills the opportunity list that the installed-app check below walks; swapping
			// these two calls would make the check walk an empty list.
			ContentModel.Load();
			ContentModel.CheckDeviceInstalledAndUpdate();

			ContentService.UpdateContentIfRequired();

			Analytics.Init();

            LocalNotificationsModel.Load();
            LocalNotificationsModel.Save();
		    LocalNotificationService.Init();
            LocalNotificationService.SendRetentions();
            // Because this is an equality test, the reaction fires only on the launch where the
            // counter reads exactly 2, not on any later launch.
            if (LocalNotificationsModel.AppEnteredTimes == 2)
            {
                LocalNotificationsService.ReactOnAppOpened2Times();
            }

			SoundService.Init();

			PopupNotificationsService.Init();
			CreateMainView();
		}
		
		private void CreateMainView()
		{
			// GetComponent returns null if the context view has no AppContextView, and the Root
			// access below would then throw.
			AppContextView appContext = ContextView.GetComponent<AppContextView>();
			
			GameObject mainContainer = new GameObject("Main View");
			MainView mainView = mainContainer.AddComponent<MainView>();
			mainView.Init(appContext.Root, appContext.transform);
		}
	}
}
