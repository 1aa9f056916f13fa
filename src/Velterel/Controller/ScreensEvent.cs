/*
 * Screen events; AppContext binds MainViewStarted, LanguageConfirmed and the Want values to
 * commands.
 */
namespace Velterel.Controller
{
	public enum ScreensEvent
	{
		MainViewStarted,
		WantOpenHome,
		WantOpenLetters,
		WantOpenOffers,
		WantOpenSettings,
		WantPlaySongVideo,
		MustOpenGameCover,
		MustOpenHome,
		MustOpenLetters,
		MustOpenOffers,
		MustOpenSettings,
		LanguageConfirmed
	}
}
