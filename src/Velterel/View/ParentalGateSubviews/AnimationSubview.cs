/*
 * Shows a looping DragonBones character animation under _anchor. Start builds the armature, holds
 * it on the first frame of "anim", and after one second begins playback. Each completed run calls
 * PlayAnimation again, which restarts the clip and schedules a sound 1.5833334 seconds into that
 * run. Destroying the view calls SoundService.ProcessScreenSwitching.
 */
using System.Collections;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Velterel.View.Components;
using Velterel.View.Utils;
using UnityEngine;
using Velterel.Service;
using Velterel.Constants;

namespace Velterel.View.ParentalGateSubviews
{
    public class AnimationSubview : MonoBehaviour
	{
        [SerializeField]
        private RectTransform _anchor;

        private Armature _parentalScott;

        void Start()
        {
            AddParentalScott();
            StartCoroutine(StartAnimationCoroutine());
        }

        void OnDestroy()
        {
            SoundService.ProcessScreenSwitching();
        }

        private void AddParentalScott()
        {
			_parentalScott = ViewUtil.CreateMeshedBoneAnimation (BoneAnimations.Directory + BoneAnimations.ParentalScott + "/",
                BoneAnimations.ParentalScott, IsHavePreload: false, preloadPath: string.Empty, IsSettable: true);

			_parentalScott.Display.UnityTransform.SetParent (_anchor, false);
			// An ArmatureDisposer on the display object is initialised with this armature.
			_parentalScott.Display.UnityTransform.gameObject.AddComponent<ArmatureDisposer> ().Init (_parentalScott);
            _parentalScott.GoFirstFrame("anim");
        }

        private void PlayAnimation()
        {
            _parentalScott.Animation.GotoAndPlay("anim", -1f, -1f, 1f, 0, null, "sameLayerAndGroup", true, true, true);
            // The completion handler is reassigned on every run and points back to this method,
            // which makes the clip loop.
            _parentalScott.Animation.OnComplete = PlayAnimation;
            StartCoroutine(PlaySFXCoroutine());
        }

        private IEnumerator StartAnimationCoroutine()
        {
            yield return new WaitForSeconds(1f);
            PlayAnimation();
        }

        private IEnumerator PlaySFXCoroutine()
        {
            yield return new WaitForSeconds(1.5833334f);
            SoundService.PlaySound("Common/ParentalGateLio");
        }
	}
}
