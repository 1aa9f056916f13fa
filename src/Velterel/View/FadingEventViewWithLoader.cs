/*
 * Loading screen base. On Start the subclass fills _loadingParams and the images are coloured. A
 * coroutine then waits the delay and grows the loader's x scale from 0 to 1 over the duration.
 * Loading finishes once, when time runs out or, with finishOnTap, on a tap. The bar is then set
 * full and LoadingFinishedHandler runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Velterel.View
{
	public abstract class FadingEventViewWithLoader : FadingEventView, IPointerClickHandler
	{
		protected struct LoadingParams
		{
			public Color32 backgroundColor;
			public Color32 loaderColor;
			public float duration;
			public float delay;
			public bool finishOnTap;
		}

		[SerializeField] private Image _imageBackground;
		[SerializeField] private Image _imageLoader;

		protected LoadingParams _loadingParams;

		private bool _isLoadingFinished;

		public void OnPointerClick(PointerEventData eventData)
		{
			if(_loadingParams.finishOnTap)
			{
				FinishLoading();
			}
		}

		protected override void Start()
		{
			base.Start();

			SetLoadingParams();
			_imageBackground.color = _loadingParams.backgroundColor;
			_imageLoader.color = _loadingParams.loaderColor;
			StartCoroutine(LoadingCoroutine());
		}

		protected abstract void SetLoadingParams();

		protected abstract void LoadingFinishedHandler();

		private IEnumerator LoadingCoroutine()
		{
			SetLoaderProgress(0);
			yield return new WaitForSeconds(_loadingParams.delay);

			float startTime = Time.time;
			while(!_isLoadingFinished && Time.time < startTime + _loadingParams.duration)
			{
				// Example: with a duration of 2, 0.5 s after the delay the bar's x scale is 0.25.
				SetLoaderProgress((Time.time - startTime) / _loadingParams.duration);
				yield return null;
			}

			FinishLoading();
		}

		private void FinishLoading()
		{
			// The flag makes finishing happen once. After a tap the coroutine's loop stops on its
			// next check, and its own FinishLoading call does nothing.
			if(!_isLoadingFinished)
			{
				_isLoadingFinished = true;
				SetLoaderProgress(1);
				LoadingFinishedHandler();
			}
		}

		private void SetLoaderProgress(float progress)
		{
			_imageLoader.transform.localScale = new Vector3(progress, 1, 1);
		}
	}
}
