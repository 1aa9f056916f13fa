/*
 * Wraps one letter's bone animation as a tappable item. Init builds the armature, shows its last
 * frame, hooks up taps, and derives a layout width and a horizontal offset used by the rack
 * layout. A tap plays the animation once with two sounds and ignores further taps until it
 * completes. On destruction the armature is removed from the shared animation clock.
 */
using UnityEngine;
using DG.Tweening;

using Velterel.Constants;
using Velterel.Service;
using Velterel.View.Utils;
using Velterel.View.Components;

using Biz.cylaVik.DragonBones_v_ColoredMeshes;

namespace Velterel.View.LettersItems
{
    public class AnimationItem : MonoBehaviour
    {
        #region Private fields

        string _letter;
        Armature _armature;

        bool _isAnimateNow;

        #endregion

        #region Public fields

        public float Width { get; private set; }

        public Transform Transform { get; private set; }

        #endregion

        #region Public methods

        public void Init(string letter)
        {
            // Transform must be set first because CreateArmature parents the armature to it.
            // CalculateWidth runs after CreateArmature because it reads the armature's bounds.
            Transform = gameObject.transform;
            _letter = letter;

            CreateArmature();
            AddTapHandling();

            CalculateWidth();
            AlignX();
        }

        void OnDestroy()
        {
            // Removing the armature from the world clock stops it being advanced after this object
            // is gone.
            Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.Remove(_armature);
        }

        #endregion

        #region Armature handling

        void CreateArmature()
        {
            _armature = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.CollectiblesDirectory + _letter + "/", _letter, false);
            _armature.Display.UnityTransform.SetParent(Transform, false);

            _armature.AddBox2DColliders();

            // Jumping to the last frame shows the letter's finished pose until it is tapped.
            _armature.GoLastFrame("anim");
        }

        void AddTapHandling()
        {
            TouchDispatcher touchDispatcher = gameObject.AddComponent<TouchDispatcher>();

            touchDispatcher.OnTouchUp = (data) =>
            {
                if(!_isAnimateNow)
                {
                    _isAnimateNow = true;

                    _armature.Animation.GotoAndPlay("anim");

                    // The completion callback is set on every tap. It clears the flag so the next
                    // tap can replay the animation.
                    _armature.Animation.OnComplete = () => { _isAnimateNow = false; };

                    SoundService.PlayLocalizedSound(_letter);
                    SoundService.PlaySound("Letters/" + _letter, SoundService.SoundType.SFX);
                }
            };
        }

        void CalculateWidth()
        {
            // The layout width is the armature's local bounds width, reduced per letter. For "B",
            // a bounds width of 3.0 becomes 1.8. Unlisted letters keep their bounds width.
            Width = _armature.GetLocalBounds().size.x;

            if (_letter == "B")
            {
                Width -= 1.2f;
            }
            else if (_letter == "D" || _letter == "F" || _letter == "H" || _letter == "I" || _letter == "K" || _letter == "Z")
            {
                Width -= 0.3f;
            }
            else if(_letter == "E" || _letter == "L" || _letter == "S")
            {
                Width -= 0.9f;
            }
            else if(_letter == "J" || _letter == "P")
            {
                Width -= 0.2f;
            }
            else if(_letter == "N" || _letter == "X" || _letter == "U")
            {
                Width -= 0.5f;
            }
            else if(_letter == "Q")
            {
                Width -= 0.8f;
            }
        }

        /// <summary>
        /// Shifts the armature left inside the item. Unlisted letters get no shift.
        /// </summary>
        void AlignX()
        {
            float x = 0;

            if (_letter == "B")
            {
                x -= 0.7f;
            }
            else if(_letter == "D" || _letter == "N" || _letter == "U")
            {
                x -= 0.25f;
            }
            else if (_letter == "F" || _letter == "H" || _letter == "I")
            {
                x -= 0.15f;
            }
            else if(_letter == "L" || _letter == "Q")
            {
                x -= 0.5f;
            }

            // Only the armature moves. The item's own transform is left for AnimationsSubview to
            // position.
            _armature.Display.UnityTransform.localPosition = new Vector3(x, 0, 0);
        }

        #endregion
    }
}
