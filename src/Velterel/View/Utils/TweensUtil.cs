/*
 * Scale bump made of chained DOTween scale tweens. It holds the current scale for delay, grows by
 * the factor over a third of the duration, and settles back with an overshooting ease over two
 * thirds. It then holds for finishDelay and calls onComplete.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Velterel.Utils;

namespace Velterel.View.Utils
{
  public static class TweensUtil
  {
    public static void DoBump(this Transform transform, Action onComplete = null, float delay = 0f, float finishDelay = 0f)
    {
      Bump(transform, 1.2f, 0.3f, onComplete, delay, finishDelay);
    }

    public static void DoBumpV2(Transform transform, Action onComplete, float delay, float finishDelay)
    {
      Bump(transform, 1.1f, 0.5f, onComplete, delay, finishDelay);
    }

    private static void Bump(Transform transform, float factor, float duration, Action onComplete, float delay, float finishDelay)
    {
      // Example: DoBump on scale 1 reaches 1.2 in 0.1 s and returns to 1 in 0.2 s.
      Vector3 scale = transform.localScale;
      transform.DOScale(scale, delay).OnComplete(() =>
        transform.DOScale(scale * factor, duration / 3).SetEase(Ease.OutQuad).OnComplete(() =>
          transform.DOScale(scale, duration * 2 / 3).SetEase(Ease.OutBack).OnComplete(() =>
            transform.DOScale(scale, finishDelay).OnComplete(() => CallbackUtil.CallIfNotNull(onComplete)))));
    }
  }
}
