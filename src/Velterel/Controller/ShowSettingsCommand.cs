/*
 * Dispatches ScreensEvent.MustOpenSettings with no payload whenever its triggering event fires.
 */
using strange.extensions.command.impl;

namespace Velterel.Controller
{
    public class ShowSettingsCommand : EventCommand
    {
        public ShowSettingsCommand()
        {
        }

        public override void Execute()
        {
            dispatcher.Dispatch(ScreensEvent.MustOpenSettings);
        }
    }
}
