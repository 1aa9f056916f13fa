/*
 * Shows the opening cover with a loader and plays the localized game-name sound once the base
 * start has run. When loading ends, it plays a sound, bumps the logo, and then asks to open home.
 */
using Velterel.Controller;
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View
{
  public class GameCoverView : FadingEventViewWithLoader
  {
    [SerializeField] private Transform _transformLogo;

    protected override void Start()
    {
      base.Start();
      SoundService.PlayLocalizedSound("GameName");
    }

    protected override void SetLoadingParams()
    {
      _loadingParams.backgroundColor = Constants.Colors.GameCoverBackgroundColor;
      _loadingParams.loaderColor = Constants.Colors.GameCoverLoaderColor;
      _loadingParams.duration = Constants.Config.GameCoverDuration;
      _loadingParams.delay = Constants.Config.GameCoverDelay;
      // A tap may end the cover before its duration runs out.
      _loadingParams.finishOnTap = true;
    }

    protected override void LoadingFinishedHandler()
    {
      SoundService.PlaySound("Common/ui_boing", SoundService.SoundType.SFX, -1, false);
      // The request is dispatched from the tween's completion callback, so home opens only after
      // the logo bump ends.
      TweensUtil.DoBumpV2(_transformLogo, () => dispatcher.Dispatch(ScreensEvent.WantOpenHome,
        new ScreensEventPayloads.OpenHome(false)), 1.0f, 0.0f);
    }
  }
}
