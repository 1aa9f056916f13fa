/*
 * Runs timed colour and alpha fades on meshes, armatures, UI graphics and canvas groups as
 * coroutines hosted on a MonoBehaviour the caller passes in. Each public method only starts a
 * private coroutine. That coroutine waits out the delay, applies the start value, interpolates by
 * elapsed Time.time once per frame, and then snaps to the end value so the last frame lands
 * exactly on target. Mesh, armature and graphic fades then wait finishDelay and invoke OnFinish.
 * Canvas-group fades share FadingCoroutine, which also blocks interaction while it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using UnityEngine;
using UnityEngine.UI;
using Velterel.Utils;

namespace Velterel.View.Utils
{
	public static class FadingUtil
	{
		/// <summary>
		/// The monoBehaviour only hosts the coroutine. If the host's GameObject is deactivated or
		/// destroyed first, the fade stops partway and OnFinish never runs.
		/// </summary>
		public static void FadeMesh(Mesh mesh, MonoBehaviour monoBehaviour, Color colorStart, Color colorEnd, float time, Action OnFinish = null, float delay = 0, float finishDelay = 0)
		{
			monoBehaviour.StartCoroutine(FadeMeshCoroutine(mesh, colorStart, colorEnd, time, OnFinish, delay, finishDelay));
		}

		public static void FadeMeshAlpha(Mesh mesh, MonoBehaviour monoBehaviour, float alphaStart, float alphaEnd, float time, Action OnFinish = null, float delay = 0, float finishDelay = 0)
		{
			monoBehaviour.StartCoroutine(FadeMeshAlphaCoroutine(mesh, alphaStart, alphaEnd, time, OnFinish, delay, finishDelay));
		}

		public static void FadeArmature(Armature armature, MonoBehaviour monoBehaviour, Color colorStart, Color colorEnd, float time, Action OnFinish = null, float delay = 0, float finishDelay = 0)
		{
			monoBehaviour.StartCoroutine(FadeArmatureCoroutine(armature, colorStart, colorEnd, time, OnFinish, delay, finishDelay));
		}

        public static void FadeGraphic(Graphic graphic, MonoBehaviour monoBehaviour, Color colorStart, Color colorEnd, float time, Action OnFinish = null, float delay = 0, float finishDelay = 0)
        {
            monoBehaviour.StartCoroutine(FadeGraphicCoroutine(graphic, colorStart, colorEnd, time, OnFinish, delay, finishDelay));
        }

        public static void FadeIn(CanvasGroup canvasGroup, MonoBehaviour monoBehaviour, float time, float delay = 0)
        {
            monoBehaviour.StartCoroutine(FadeInCoroutine(monoBehaviour, canvasGroup, time, delay));
        }

        public static void FadeOut(CanvasGroup canvasGroup, MonoBehaviour monoBehaviour, float time, float delay = 0)
        {
            monoBehaviour.StartCoroutine(FadeOutCoroutine(monoBehaviour, canvasGroup, time, delay));
        }

		public static void FadeOutAndDeactivate(CanvasGroup canvasGroup, MonoBehaviour monoBehaviour, float time, float delay = 0)
		{
			monoBehaviour.StartCoroutine(FadeOutAndDeactivateCoroutine(monoBehaviour, canvasGroup, time, delay));
		}

        public static void FadeOutAndDestroy(CanvasGroup canvasGroup, MonoBehaviour monoBehaviour, float time, float delay = 0)
        {
            monoBehaviour.StartCoroutine(FadeOutAndDestroyCoroutine(monoBehaviour, canvasGroup, time, delay));
        }

        private static IEnumerator FadeMeshCoroutine (Mesh mesh, Color colorStart, Color colorEnd, float time, Action OnFinish, float delay, float finishDelay)
        {
            yield return new WaitForSeconds(delay);

            // The start colour is applied only after the delay, so during the delay the mesh keeps
            // whatever colour it already had.
            MeshUtil.ChangeVerticesColor(mesh, colorStart);

            float startTime = Time.time;
            // Progress is (Time.time - startTime) / time, which is scaled time. For example, with
            // time 0.5, a frame 0.25 s in lerps at t = 0.5, halfway between the two colours. With
            // time 0 the loop body never runs, there is no division, and the end colour is set
            // directly.
            while (Time.time < startTime + time)
            {
                MeshUtil.ChangeVerticesColor(mesh, Color.Lerp(colorStart, colorEnd, (Time.time - startTime) / time));
                yield return null;
            }

            // The loop exits on the first frame past the deadline without writing, so this
            // assignment guarantees the exact end colour.
            MeshUtil.ChangeVerticesColor(mesh, colorEnd);

            yield return new WaitForSeconds(finishDelay);

            CallbackUtil.CallIfNotNull(OnFinish);
        }

		private static IEnumerator FadeMeshAlphaCoroutine (Mesh mesh, float alphaStart, float alphaEnd, float time, Action OnFinish, float delay, float finishDelay)
		{
			yield return new WaitForSeconds(delay);

			MeshUtil.ChangeVerticesAlpha(mesh, alphaStart);

			float startTime = Time.time;
			while (Time.time < startTime + time)
			{
				// Mathf.Lerp clamps t to [0, 1], so a late frame cannot overshoot alphaEnd.
				MeshUtil.ChangeVerticesAlpha(mesh, Mathf.Lerp(alphaStart, alphaEnd, (Time.time - startTime) / time));
				yield return null;
			}

			MeshUtil.ChangeVerticesAlpha(mesh, alphaEnd);

			yield return new WaitForSeconds(finishDelay);

			CallbackUtil.CallIfNotNull(OnFinish);
		}

		private static IEnumerator FadeArmatureCoroutine (Armature armature, Color colorStart, Color colorEnd, float time, Action OnFinish, float delay, float finishDelay)
		{
			yield return new WaitForSeconds(delay);

			armature.ChangeGlobalColor(colorStart);

			float startTime = Time.time;
			while (Time.time < startTime + time)
			{
				armature.ChangeGlobalColor(Color.Lerp(colorStart, colorEnd, (Time.time - startTime) / time));
				yield return null;
			}

			armature.ChangeGlobalColor(colorEnd);

			yield return new WaitForSeconds(finishDelay);

			CallbackUtil.CallIfNotNull(OnFinish);
		}

        private static IEnumerator FadeGraphicCoroutine (Graphic graphic, Color colorStart, Color colorEnd, float time, Action OnFinish, float delay, float finishDelay)
        {
            yield return new WaitForSeconds(delay);

            // The start colour shows during the two frames below, but startTime is taken only
            // after them, so the interpolation begins two frames after the delay ends.
            graphic.color = colorStart;

            // Здесь мы дважды ждём из-за странного бага, заключающегося в том, что WaitForSeconds(0) заканчивается сразу после окончания кадра, на котором была include-нута сцена
            yield return null;
            yield return null;

            float startTime = Time.time;
            while (Time.time < startTime + time)
            {
                graphic.color = Color.Lerp(colorStart, colorEnd, (Time.time - startTime) / time);
                yield return null;
            }

            graphic.color = colorEnd;

            yield return new WaitForSeconds(finishDelay);
            // Ждём ещё два кадра, чтобы картинка успела стать по-настоящему невидимой до вызова OnFinish
            yield return null;
            yield return null;

            // OnFinish fires only after finishDelay plus two more frames, so at least three frames
            // pass after colorEnd is set.
            CallbackUtil.CallIfNotNull(OnFinish);
        }

        private static IEnumerator FadeInCoroutine (MonoBehaviour monoBehaviour, CanvasGroup canvasGroup, float time, float delay)
        {
            // Yielding on a nested StartCoroutine makes this coroutine resume only when
            // FadingCoroutine has finished. Both coroutines run on the same host.
            yield return monoBehaviour.StartCoroutine(FadingCoroutine(canvasGroup, 0, 1, time, delay));
        }

        private static IEnumerator FadeOutCoroutine (MonoBehaviour monoBehaviour, CanvasGroup canvasGroup, float time, float delay)
        {
            yield return monoBehaviour.StartCoroutine(FadingCoroutine(canvasGroup, 1, 0, time, delay));
        }

        private static IEnumerator FadeOutAndDestroyCoroutine (MonoBehaviour monoBehaviour, CanvasGroup canvasGroup, float time, float delay)
        {
            yield return monoBehaviour.StartCoroutine(FadingCoroutine(canvasGroup, 1, 0, time, delay));
            
            if (monoBehaviour.gameObject != null)
            {
                // Destroy takes effect at the end of the frame, so deactivating first hides the
                // object immediately. The host's GameObject is the one removed, which need not be
                // the canvas group's own object.
                monoBehaviour.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(monoBehaviour.gameObject);
            }
        }

		private static IEnumerator FadeOutAndDeactivateCoroutine (MonoBehaviour monoBehaviour, CanvasGroup canvasGroup, float time, float delay)
		{
			yield return monoBehaviour.StartCoroutine(FadingCoroutine(canvasGroup, 1, 0, time, delay));

			if (monoBehaviour.gameObject != null)
			{
				monoBehaviour.gameObject.SetActive(false);
			}
		}

        /// <summary>
        /// The alphas are ints, and the callers pass only 0 and 1.
        /// </summary>
        private static IEnumerator FadingCoroutine (CanvasGroup canvasGroup, int alphaFrom, int alphaTo, float time, float delay)
        {
            // Alpha is set before the delay, unlike the mesh and graphic fades. A fade-in
            // therefore stays invisible, and a fade-out stays fully opaque, throughout the delay.
            canvasGroup.alpha = alphaFrom;
            // Interaction stays blocked for the whole delay and fade.
            canvasGroup.interactable = false;

            yield return new WaitForSeconds(delay);

            float startTime = Time.time;
            while (Time.time < startTime + time)
            {
                canvasGroup.alpha = Mathf.Lerp(alphaFrom, alphaTo, (Time.time - startTime) / time);
                yield return null;
            }

            canvasGroup.alpha = alphaTo;
            // Interactable is set to true at the end whatever it was before the fade, including
            // after a fade-out.
            canvasGroup.interactable = true;
        }
	}
}
