/*
 * Turns its triggering event into ScreensEvent.MustOpenGameCover, dispatched with no payload.
 */
using strange.extensions.command.impl;

namespace Velterel.Controller
{
	public class ShowGameCoverCommand : EventCommand
	{
		public ShowGameCoverCommand()
		{
		}

		public override void Execute ()
		{
			dispatcher.Dispatch(ScreensEvent.MustOpenGameCover);
		}
	}
}
