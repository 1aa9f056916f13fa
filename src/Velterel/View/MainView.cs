/*
 * Runs screen navigation. Each screen is an optional UI prefab under the UI root plus an optional
 * non-UI prefab under the scene root. Init must run before any ChangeScreen call, because screens
 * are created under the two roots it stores. Each change either cross-fades or destroys and
 * rebuilds the views, or it waits for a between-screen animation to reach its midpoint. A shared
 * flag drops new requests and the Escape key while that animation runs.
 */
using Velterel.Constants;
using Velterel.Controller;
using Velterel.Service;
using Velterel.View.Utils;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace Velterel.View
{
	public class MainView : EventView
	{
		private Transform _transformRoot;
		private Transform _transformRootUI;
		private BaseView _currentView;
		private BaseViewUI _currentViewUI;

		public MainView()
		{

		}

		/// <summary>
		/// Stores the parents for all later screens and starts the main menu music.
		/// </summary>
		public void Init(Transform transformRoot, Transform transformRootUI)
		{
			_transformRoot = transformRoot;
			_transformRootUI = transformRootUI;

			SoundService.PlaySound("MainMenu", SoundService.SoundType.Music, -1, false);
		}

		public void ChangeScreen(string uiPrefabPath, string nonUIPrefabPath, object parameters)
		{
			ChangeScreenImpl(uiPrefabPath, nonUIPrefabPath, parameters);
		}

		/// <summary>
		/// Passing an empty non-UI path means this overload never takes the between-screen route
		/// and never creates a non-UI view.
		/// </summary>
		public void ChangeScreen(string uiPrefabPath, object parameters)
		{
			ChangeScreenImpl(uiPrefabPath, string.Empty, parameters);
		}

		protected override void Start()
		{
			base.Start();
		}

		private void Update()
		{
			// Advances the animation clock by the frame time every frame.
			Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.AdvanceTime(Time.deltaTime);

			// All three receivers get the back key: the non-UI view, the UI view and the popup
			// system. The key is ignored while a between-screen transition is pending.
			if (Input.GetKeyDown(KeyCode.Escape) && !_screenChangingNow)
			{
				if(_currentView != null)
				{
					_currentView.HandleAndroidBackButtonPressed();
				}

				if(_currentViewUI != null)
				{
					_currentViewUI.HandleAndroidBackButtonPressed();
				}

				PopupSystem.Instance.HandleAndroidBackButtonPressed();
			}
		}

		private void OnApplicationFocus(bool focusStatus)
		{
			// Dispatches only when focus is gained, not when it is lost.
			if(focusStatus)
			{
				dispatcher.Dispatch(ContentEvent.ApplicationResumed);
			}
		}

		private void ChangeScreenImpl(string uiPrefabPath, string nonUIPrefabPath, object parameters)
		{
			// A request made during a between-screen transition is silently dropped, not queued.
			if(!_screenChangingNow)
			{
				//sonud transition and between screen if nessesary
				if(_currentView != null && !string.IsNullOrEmpty(nonUIPrefabPath))
				{
					ChangeScreenByBetweenScreen(uiPrefabPath, nonUIPrefabPath, parameters);
				}
				else
				{
					ChangeScreenByFading(uiPrefabPath, nonUIPrefabPath, parameters);
				}
			}
		}

		/// <summary>
		/// Leaves _currentViewUI unchanged when the path is empty. The cross-fade branch passes
		/// true here, while the old UI is still fading out.
		/// </summary>
		private void CreateUIScreenIfMust(string uiPrefabPath, object parameters, bool setAsFirstSibling)
		{
			if(!string.IsNullOrEmpty(uiPrefabPath))
			{
				_currentViewUI = ViewUtil.Instantiate<BaseViewUI>(uiPrefabPath, _transformRootUI, setAsFirstSibling);
				_currentViewUI.StartWith(parameters);
			}
		}

		private void CreateNonUIScreenIfMust(string nonUIPrefabPath, object parameters)
		{
			if(!string.IsNullOrEmpty(nonUIPrefabPath))
			{
				_currentView = ViewUtil.Instantiate<BaseView>(nonUIPrefabPath, _transformRoot, false);
				// Receives _currentViewUI, so this must run after CreateUIScreenIfMust. If the UI
				// path was empty, this is null after a destroy or fade-out.
				_currentView.StartWith(_currentViewUI, parameters);
			}
		}

		private void ChangeScreenByFading(string uiPrefabPath, string nonUIPrefabPath, object parameters)
		{
			// Cross-fades when only a UI screen exists. Otherwise both old views are destroyed
			// after one second. On the very first screen nothing exists yet, so hasOldViewUI is
			// false and no fade-in runs.
			if(_currentViewUI != null && _currentView == null) 
			{
				FadeOutCurrentViewUI();

				CreateUIScreenIfMust(uiPrefabPath, parameters, true);
				CreateNonUIScreenIfMust(nonUIPrefabPath, parameters);

				if(_currentViewUI != null) 
				{
					FadeInCurrentViewUI();
				}
			}
			else
			{
				bool hasOldViewUI = _currentViewUI != null;
				DestroyCurrentViews(1f);

				CreateUIScreenIfMust(uiPrefabPath, parameters, false);
				CreateNonUIScreenIfMust(nonUIPrefabPath, parameters);

				if(hasOldViewUI && _currentViewUI != null)
				{
					FadeInCurrentViewUI();
				}
			}
		}

		private void FadeOutCurrentViewUI()
		{
			IFadingView fadingView = _currentViewUI.gameObject.GetComponent(typeof(IFadingView)) as IFadingView;
			if(fadingView != null)
			{
				fadingView.FadeOutAndDestroy(1f, 0f);
			}
			else
			{
				Destroy(_currentViewUI.gameObject);
			}

			// Cleared at once, so the new UI can take the field while the old object is still
			// fading.
			_currentViewUI = null;
		}

		private void FadeInCurrentViewUI()
		{
			IFadingView fadingView = _currentViewUI.gameObject.GetComponent(typeof(IFadingView)) as IFadingView;
			if(fadingView != null)
			{
				fadingView.FadeIn(1f, 0f);
			}
		}

		private void ChangeScreenByBetweenScreen(string uiPrefabPath, string nonUIPrefabPath, object parameters)
		{
			//play sound transition
			SoundService.ProcessScreenSwitching();

			var betweenScreen = ViewUtil.Instantiate<Components.BetweenScreen>(UIPrefabPathes.Common.BetweenScreen, _transformRootUI, false);
			// Set before Play and cleared only in OnBetween, so Escape and further changes are
			// blocked until the midpoint callback.
			_screenChangingNow = true;
			betweenScreen.OnBetween = () =>
			{
				_screenChangingNow = false;
				DestroyCurrentViews();

				CreateUIScreenIfMust(uiPrefabPath, parameters, false);
				CreateNonUIScreenIfMust(nonUIPrefabPath, parameters);
			};

			betweenScreen.Play();
		}

		private bool _screenChangingNow = false;
		/// <summary>
		/// The delay is in seconds, passed to Object.Destroy. References are cleared immediately,
		/// so new views can be assigned while the old objects still exist.
		/// </summary>
		private void DestroyCurrentViews(float delay = 0)
		{
			if(_currentView != null)
			{
				Destroy(_currentView.gameObject, delay);
				_currentView = null;
			}

			if(_currentViewUI != null)
			{
				Destroy(_currentViewUI.gameObject, delay);
				_currentViewUI = null;
			}
		}
	}
}
