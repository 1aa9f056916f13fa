/*
 * Covers a screen change. Play starts FadingUtil.FadeIn over HalfDuration and waits that long,
 * then runs OnBetween while the cover is up. It then moves itself to the last sibling, so it draws
 * over anything OnBetween added, and hands the group to FadingUtil.FadeOutAndDestroy.
 */
using System;
using System.Collections;
using UnityEngine;
using Velterel.View.Utils;

namespace Velterel.View.Components
{
  public class BetweenScreen : MonoBehaviour
  {
    private const float HalfDuration = 0.5f;

    [SerializeField] private CanvasGroup _canvasGroup;

    public Action OnBetween = () => {};

    public void Play()
    {
      StartCoroutine(PlayCoroutine());
    }

    private IEnumerator PlayCoroutine()
    {
      FadingUtil.FadeIn(_canvasGroup, this, HalfDuration);
      yield return new WaitForSeconds(HalfDuration);

      OnBetween();
      transform.SetAsLastSibling();

      FadingUtil.FadeOutAndDestroy(_canvasGroup, this, HalfDuration);
    }
  }
}
