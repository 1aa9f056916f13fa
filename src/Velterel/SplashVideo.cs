/*
 * On Awake, starts the splash movie full screen and starts a coroutine. Over Config.FadingDuration
 * the coroutine fades a canvas group in and moves the camera background from black to the game
 * cover color, then loads scene index 1.
 */
using UnityEngine;
using System.Collections;
using Velterel.Constants;

namespace Velterel
{

    public class SplashVideo : MonoBehaviour
    {
        [SerializeField] Camera _camera;
        [SerializeField] CanvasGroup _canvasGroup;

        void Awake()
        {
            PlayVideo();
            LoadNextSceneAfter();
        }

        void PlayVideo()
        {
            string videoUrl = CommonPathes.SplashVideo;
            Color backgroundColor = Color.white;
            FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Hidden;
            FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFill;

            Handheld.PlayFullScreenMovie(videoUrl, backgroundColor, controlMode, scalingMode);
        }

        void LoadNextSceneAfter()
        {
            StartCoroutine(LoadNextSceneAfterTimeoutCoroutine());
        }

        IEnumerator LoadNextSceneAfterTimeoutCoroutine()
        {
            yield return new WaitForEndOfFrame();

            float startTime = Time.time;
            while (Time.time < startTime + Config.FadingDuration)
            {
                // t is elapsed time divided by duration. With a 1 s duration, 0.25 s in gives
                // alpha 0.25 and a color a quarter of the way from black to the target.
                float t = (Time.time - startTime) / Config.FadingDuration;
                _canvasGroup.alpha = t;

                _camera.backgroundColor = Color.Lerp(Color.black, Colors.GameCoverBackgroundColor, t);

                yield return null;
            }
            // The loop exits before t reaches 1, so the end values are set explicitly here.
            _camera.backgroundColor = Colors.GameCoverBackgroundColor;
            _canvasGroup.alpha = 1;

            // Loads by build index, so the scene order in the build settings decides which scene
            // opens next.
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
    }
}
