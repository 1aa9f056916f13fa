/*
 * Opens the song video: it picks the file to play, increments the persisted song-open counter,
 * logs analytics and plays the movie full screen. It then marks the current language's video
 * version as played, saves it and dispatches a request to open the home screen.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.Model;
using Velterel.Service;
using Velterel.Constants;

namespace Velterel.Controller
{
	public class PlaySongVideoCommand : EventCommand
	{
		[Inject]
		public IContentModel ContentModel { get; set; }

		[Inject]
		public IAdMobRulesModel AdMobRulesModel { get; set; }
		
		public override void Execute()
		{
			string url = CommonPathes.Video;
			// Only a progress value of exactly 1 switches playback to the copy stored under the
			// persistent data path.
			if (ContentService.VideoProgress == 1) {
				url = Application.persistentDataPath + "/video.mp4";
			}
			
			AdMobRulesModel.IncrementOpenSong();
			
			AnalyticsService.CurrentLocation = AnalyticsService.Location.Video;
			AnalyticsService.Log ("VideoSongStarted", LocalizationModel.CurrentLanguage.ToString());
			
			Handheld.PlayFullScreenMovie (url, Color.white, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFill);
			
			ContentModel.UpdateVideoPlayedVersion(LocalizationModel.CurrentLanguage, ContentModel.GetVideoVersion(LocalizationModel.CurrentLanguage));
			ContentModel.Save();
			
			PopupNotificationsService.ReactOnSongVideoExit();
			LocalNotificationsService.ReactOnABCSongVideoEnter();
			dispatcher.Dispatch(ScreensEvent.MustOpenHome, new ScreensEventPayloads.OpenHome(true));
		}
	}
}
