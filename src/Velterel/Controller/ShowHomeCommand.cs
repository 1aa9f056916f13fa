/*
 * Redispatches as ScreensEvent.MustOpenHome, forwarding the triggering event's data unchanged.
 */
using strange.extensions.command.impl;

namespace Velterel.Controller
{
	public class ShowHomeCommand : EventCommand
	{
		public ShowHomeCommand()
		{
		}

		public override void Execute ()
		{
			dispatcher.Dispatch(ScreensEvent.MustOpenHome, evt.data);
		}
	}
}
