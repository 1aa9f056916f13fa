/*
 * Places two bone-animated characters, Lio and Emma, on the home screen, scales them to the view
 * width, and plays a reaction with sounds when one is tapped. Each character idles through its own
 * animation-complete handler, which replays idle after every pass. A tap only records a request.
 * The next completion picks the request up, plays the reaction and blocks further taps until that
 * reaction ends and idle resumes. Emma alternates between two reactions by counting accepted taps.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

using Biz.cylaVik.DragonBones_v_ColoredMeshes;

using Velterel.Constants;
using Velterel.Service;
using Velterel.Model;
using Velterel.View.Utils;
using Velterel.View.Components;

namespace Velterel.View.HomeSubviews
{
    public class CharactersSubview : MonoBehaviour
    {
        #region Private fields

        Armature _lio;
        Armature _emma;

        Transform _transform;

        bool _lioAnimating;
        bool _emmaAnimating;

        bool _lioWantAnimate;
        bool _emmaWantAnimate;

        int _emmaTouches;

        #endregion

        #region MonoBehaviour

        void Awake()
        {
            _transform = gameObject.transform;

            // Scale is the ratio of actual to reference view width, so a width of 20 against a
            // reference of 16 draws both characters at 1.25.
            float scale = ViewValues.ViewWidth / ViewValues.ReferenceViewWidth;
            _transform.localScale = new Vector3(scale, scale, 1);

            // Both characters must exist before their handling is added, because the handling
            // methods use _lio and _emma directly.
            AddLio();
            AddEmma();

            AddLioHandling();
            AddEmmaHandling();
        }

        #endregion

        #region Characters creation

        void AddLio()
        {
            _lio = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.Directory + BoneAnimations.Lio + "/",
                BoneAnimations.Lio);
            _lio.Display.UnityTransform.SetParent(_transform, false);
            _lio.Display.UnityTransform.localPosition = new Vector3(0, 4.5f, 0);

            _lio.Display.UnityTransform.gameObject.AddComponent<ArmatureDisposer>().Init(_lio);
        }

        void AddEmma()
        {
            _emma = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.Directory + BoneAnimations.Emma + "/",
                BoneAnimations.Emma);
            _emma.Display.UnityTransform.SetParent(_transform, false);
            _emma.Display.UnityTransform.localPosition = new Vector3(6.2f, 2.7f, 0);

            _emma.Display.UnityTransform.gameObject.AddComponent<ArmatureDisposer>().Init(_emma);
        }

        #endregion

        #region Characters touch handling

        void AddLioHandling()
        {
            _lio.AddBox2DColliders();

            // Playing idle and installing the completion handler starts the loop: each time idle
            // ends, LioAnimationCompleteHandler either switches to the reaction or restarts idle.
            _lio.Animation.GotoAndPlay("Lio_idle");
            _lio.Animation.OnComplete = LioAnimationCompleteHandler;

            TouchDispatcher touchDispatcher = _lio.Display.UnityTransform.gameObject.AddComponent<TouchDispatcher>();
            touchDispatcher.OnTouchUp = LioTouchUpHandler;
        }

        void LioAnimationCompleteHandler()
        {
            // A pending tap is acted on only at the end of the current pass, so a reaction never
            // cuts an idle cycle short.
            if (_lioWantAnimate)
            {
                _lioWantAnimate = false;

                // The flag is set before playing so LioTouchUpHandler ignores taps until the
                // reaction completes and the else branch clears it.
                _lioAnimating = true;
                _lio.Animation.GotoAndPlay("active");

                SoundService.PlayConsecutiveSounds(SoundService.SoundType.IP, "Lio/alegria4", "Lio/wiii", "Lio/ohhh");
                SoundService.PlaySound("Game/dyno", SoundService.SoundType.SFX);
            }
            else
            {
                _lio.Animation.GotoAndPlay("Lio_idle");
                _lioAnimating = false;
            }
        }

        void LioTouchUpHandler(object data)
        {
            // Taps during a reaction are dropped, not queued. Several taps during one idle pass
            // set the same flag only once.
            if (!_lioAnimating)
            {
                _lioWantAnimate = true;
            }
        }

        void AddEmmaHandling()
        {
            _emma.AddBox2DColliders();

            _emma.Animation.GotoAndPlay("idle");
            _emma.Animation.OnComplete = EmmaAnimationCompleteHandler;

            TouchDispatcher touchDispatcher = _emma.Display.UnityTransform.gameObject.AddComponent<TouchDispatcher>();
            touchDispatcher.OnTouchUp = EmmaTouchUpHandler;
        }

        void EmmaAnimationCompleteHandler()
        {
            if (_emmaWantAnimate)
            {
                _emmaWantAnimate = false;

                _emmaAnimating = true;
                // Odd tap counts play the hug and even counts play "active". The first accepted
                // tap gives 1 and a hug, and the second gives 2 and "active". Every tap while not
                // animating counts, so two taps within one idle pass raise the count to 2 and
                // yield "active".
                if (_emmaTouches % 2 == 1)
                {
                    _emma.Animation.GotoAndPlay("hug");

                    SoundService.PlayConsecutiveSounds(SoundService.SoundType.IP, "Emma/amor");
                }
                else
                {
                    _emma.Animation.GotoAndPlay("active");

                    SoundService.PlayConsecutiveSounds(SoundService.SoundType.IP, "Emma/alegria3", "Emma/jijiji");
                    SoundService.PlaySound("Game/robot", SoundService.SoundType.SFX);
                }
            }
            else
            {
                _emma.Animation.GotoAndPlay("idle", 0.5f);
                _emmaAnimating = false;
            }
        }

        void EmmaTouchUpHandler(object data)
        {
            if (!_emmaAnimating)
            {
                // The count rises here rather than when the reaction starts, so several taps
                // before one completion all change the parity.
                _emmaTouches++;

                _emmaWantAnimate = true;
            }
        }

        #endregion
    }
}
