/*
 * UI view that fades its own CanvasGroup through FadingUtil, with a duration and a delay. The
 * group is fetched in Awake, so the fade calls and IsInteractable need a CanvasGroup on the same
 * GameObject and work only after Awake.
 */
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View
{
	public class FadingEventView : BaseViewUI, IFadingView
	{
		private CanvasGroup _canvasGroup;

		public bool IsInteractable
		{
			get { return _canvasGroup.interactable; }
		}

		public void FadeIn(float duration, float delay)
		{
			FadingUtil.FadeIn(_canvasGroup, this, duration, delay);
		}

		public void FadeOut(float duration, float delay)
		{
			FadingUtil.FadeOut(_canvasGroup, this, duration, delay);
		}

		public void FadeOutAndDestroy(float duration, float delay)
		{
			FadingUtil.FadeOutAndDestroy(_canvasGroup, this, duration, delay);
		}

		protected override void Awake()
		{
			base.Awake();
			_canvasGroup = GetComponent<CanvasGroup>();
		}
	}
}
