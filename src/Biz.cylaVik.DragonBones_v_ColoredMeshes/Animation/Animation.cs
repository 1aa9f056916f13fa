/*
 * Plays named clips on one armature and blends the states that are running. GotoAndPlay looks a
 * clip up in AnimationDataList, fades out the states in the same layer and group, and appends a
 * new AnimationState. AdvanceTime then steps every state, drops those fully faded out, and writes
 * one weighted transform and one color to each bone. Only the most recently started state decides
 * IsPlaying and OnComplete.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation
{
    public class Animation
    {
        /// <summary>
        /// This is the default fade-out mode; any other value leaves the running states untouched.
        /// </summary>
        private const string SameLayerAndGroup = "sameLayerAndGroup";

        private Armature _armature;
        private List<AnimationState> _animationStates = new List<AnimationState>();
        private AnimationState _lastAnimationState;
        /// <summary>
        /// Holds the bones whose color last came from a timeline, so each one is reset to opaque
        /// white once no state colors it any more.
        /// </summary>
        private HashSet<Bone> _coloredBones = new HashSet<Bone>();

        public List<AnimationData> AnimationDataList { get; private set; }

        public bool IsPlaying { get; private set; }

        public Action OnComplete { get; set; }

        public Animation(Armature armature)
        {
            _armature = armature;
            AnimationDataList = new List<AnimationData>();
        }

        public void GotoAndPlay(string animationName, float fadeInTime = -1, float duration = -1, float playTimes = float.NaN,
            int layer = 0, string group = null, string fadeOutMode = SameLayerAndGroup,
            bool displayControl = true, bool pauseFadeOut = true, bool pauseFadeIn = true)
        {
            // An unknown name returns without touching the running states or IsPlaying.
            AnimationData animationData = AnimationDataList.Find((ad) => { return ad.Name == animationName; });
            if (animationData == null)
            {
                return;
            }

            // A negative fade-in, which is the default, takes the clip's own fade-in time.
            if (fadeInTime < 0)
            {
                fadeInTime = animationData.FadeInTime;
            }

            if (fadeOutMode == SameLayerAndGroup)
            {
                foreach (AnimationState animationState in _animationStates)
                {
                    if (animationState.Layer == layer && animationState.Group == group)
                    {
                        // Outgoing states fade out over the new state's fade-in time, so both
                        // cross-fade over the same span. Groups are compared with ==, so two null
                        // groups match.
                        animationState.FadeOut(fadeInTime, pauseFadeOut);
                    }
                }
                // A zero fade time sets weight 0 inside FadeOut, so such states are removed here
                // at once.
                _animationStates.RemoveAll((animationState) => { return animationState.IsFadedOut; });
            }

            // Duration is a target length: a 2 s clip with duration 1 gets time scale 2 and plays
            // twice as fast, while zero or less keeps scale 1. A given playTimes is truncated, so
            // 2.7 becomes 2.
            _lastAnimationState = new AnimationState(_armature, animationData, fadeInTime,
                duration > 0 ? animationData.Duration / duration : 1,
                float.IsNaN(playTimes) ? animationData.PlayTimes : (int)playTimes,
                layer, group, displayControl, pauseFadeIn);
            _animationStates.Add(_lastAnimationState);

            IsPlaying = true;
        }

        /// <summary>
        /// Only clears the flag. The states stay in the list and keep advancing whenever
        /// AdvanceTime is called.
        /// </summary>
        public void Stop()
        {
            IsPlaying = false;
        }

        public void AdvanceTime(float passedTime)
        {
            // Taken before the advance. If GotoAndPlay runs during the advance, the old last state
            // no longer matches, and its completion is not reported.
            AnimationState lastAnimationState = _lastAnimationState;

            // A copy is iterated so that states can be added to the list while others advance.
            foreach (AnimationState animationState in _animationStates.ToArray())
            {
                animationState.AdvanceTime(passedTime);
            }
            _animationStates.RemoveAll((animationState) => { return animationState.IsFadedOut; });

            UpdateBones();

            if (lastAnimationState != null && lastAnimationState == _lastAnimationState && lastAnimationState.IsComplete)
            {
                IsPlaying = false;
                if (OnComplete != null)
                {
                    OnComplete();
                }
            }
        }

        private void UpdateBones()
        {
            foreach (Bone bone in _armature.Bones)
            {
                // Only states that have a timeline for this bone count toward the sum that
                // normalises their weights.
                float weightSum = 0;
                foreach (AnimationState animationState in _animationStates)
                {
                    if (animationState.GetTimelineState(bone.Name) != null)
                    {
                        weightSum += animationState.Weight;
                    }
                }

                // Scales start at zero so the result is purely the weighted sum of the timelines'
                // values. A bone that no state animates gets this zero transform.
                DBTransform tween = new DBTransform { ScaleX = 0, ScaleY = 0 };
                TimelineState colorTimelineState = null;

                foreach (AnimationState animationState in _animationStates)
                {
                    TimelineState timelineState = animationState.GetTimelineState(bone.Name);
                    // Skipping zero weights also keeps the sum above zero before dividing. For
                    // example, weights 0.6 and 0.2 give shares of 0.75 and 0.25.
                    if (timelineState != null && animationState.Weight > 0)
                    {
                        tween.AddWeighted(timelineState.Transform, animationState.Weight / weightSum);
                        if (timelineState.HasColor)
                        {
                            // When several states color a bone, the last one in the list wins.
                            colorTimelineState = timelineState;
                        }
                    }
                }

                bone.TransformTween = tween;
                UpdateBoneColor(bone, colorTimelineState);
            }
        }

        private void UpdateBoneColor(Bone bone, TimelineState colorTimelineState)
        {
            if (colorTimelineState != null)
            {
                Color color = colorTimelineState.Color;
                // UpdateColor takes alpha first, then red, green and blue.
                bone.UpdateColor(color.a, color.r, color.g, color.b);
                _coloredBones.Add(bone);
            }
            else if (_coloredBones.Remove(bone))
            {
                bone.UpdateColor(1, 1, 1, 1);
            }
        }
    }
}
