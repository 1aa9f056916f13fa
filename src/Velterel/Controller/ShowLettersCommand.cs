/*
 * Increments the injected rules model's open counter, then dispatches ScreensEvent.MustOpenLetters
 * with no payload, so the count is updated before the event goes out.
 */
using strange.extensions.command.impl;
using Velterel.Model;

namespace Velterel.Controller
{
	public class ShowLettersCommand : EventCommand
	{
        [Inject]
        public IAdMobRulesModel AdMobRulesModel { get; set; }

		public ShowLettersCommand()
		{
		}

		public override void Execute ()
		{
            AdMobRulesModel.IncrementOpenPiano();

            dispatcher.Dispatch(ScreensEvent.MustOpenLetters);
		}
	}
}
