/*
 * Dispatches ScreensEvent.MustOpenOffers with no payload; SaveLanguageCommand dispatches the same
 * event with one.
 */
using strange.extensions.command.impl;

namespace Velterel.Controller
{
	public class ShowOffersCommand : EventCommand
	{
		public ShowOffersCommand()
		{
		}

		public override void Execute()
		{
			dispatcher.Dispatch(ScreensEvent.MustOpenOffers);
		}
	}
}
