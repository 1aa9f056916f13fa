/*
 * Forwards three home-view requests, for song video, letters and offers, to the context dispatcher
 * with their original type and data, so context handlers can act on them. Listeners added in
 * OnRegister are removed in OnDestroy, and the two lists must stay in step.
 */
using Velterel.Controller;
using strange.extensions.mediation.impl;

namespace Velterel.View
{
  public class HomeMediator : EventMediator
  {
    [Inject] public HomeView View { get; set; }

    public override void OnRegister()
    {
      View.dispatcher.AddListener(ScreensEvent.WantPlaySongVideo, RedispatchToContext);
      View.dispatcher.AddListener(ScreensEvent.WantOpenLetters, RedispatchToContext);
      View.dispatcher.AddListener(ScreensEvent.WantOpenOffers, RedispatchToContext);
    }

    private void OnDestroy()
    {
      View.dispatcher.RemoveListener(ScreensEvent.WantPlaySongVideo, RedispatchToContext);
      View.dispatcher.RemoveListener(ScreensEvent.WantOpenLetters, RedispatchToContext);
      View.dispatcher.RemoveListener(ScreensEvent.WantOpenOffers, RedispatchToContext);
    }

    private void RedispatchToContext(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
    {
      dispatcher.Dispatch(evt.type, evt.data);
    }
  }
}
