/*
 * Connects the cover view to the app context. When the view asks to open home, it runs
 * ReactOnFirstMenuStart and then redispatches the same payload data on the context dispatcher. The
 * listener added in OnRegister is removed in OnDestroy.
 */
using Velterel.Controller;
using strange.extensions.mediation.impl;

namespace Velterel.View
{
  public class GameCoverMediator : EventMediator
  {
    [Inject] public GameCoverView View { get; set; }

    public override void OnRegister()
    {
      View.dispatcher.AddListener(ScreensEvent.WantOpenHome, ViewFinishedHandler);
    }

    private void OnDestroy()
    {
      View.dispatcher.RemoveListener(ScreensEvent.WantOpenHome, ViewFinishedHandler);
    }

    private void ViewFinishedHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
      Service.PopupNotificationsService.ReactOnFirstMenuStart();
      dispatcher.Dispatch(ScreensEvent.WantOpenHome, payload.data);
    }
  }
}
