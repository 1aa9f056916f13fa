/*
 * Follows one bone's transform timeline within one AnimationState. Update finds the keyframe for
 * the state's position and, if the state controls display, tells the bone when a new frame or loop
 * is reached. It then sets Transform and Color by easing toward the next keyframe, and Animation
 * blends these across states.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation
{
    public class TimelineState
    {
        private Bone _bone;
        private TransformTimeline _timeline;
        private AnimationState _animationState;

        /// <summary>
        /// Starts at -1 so the first Update always notifies the bone.
        /// </summary>
        private int _frameIndex = -1;
        private int _playTime = -1;

        public DBTransform Transform { get; private set; }

        public Color Color { get; private set; }

        public bool HasColor
        {
            get { return _timeline.HasColor; }
        }

        public TimelineState(Bone bone, TransformTimeline timeline, AnimationState animationState)
        {
            _bone = bone;
            _timeline = timeline;
            _animationState = animationState;

            // Starts at the first keyframe's values. The timeline needs at least one frame, which
            // ArmatureFactory ensures by dropping empty timelines.
            Transform = timeline.Frames[0].Transform;
            Color = timeline.Frames[0].Color;
        }

        public void Update(float position, int playTime, bool isLastPlay)
        {
            List<TransformFrame> frames = _timeline.Frames;
            int index = AnimationState.FrameIndexAt(frames, position);
            TransformFrame frame = frames[index];

            if (index != _frameIndex || playTime != _playTime)
            {
                _frameIndex = index;
                _playTime = playTime;

                if (_animationState.DisplayControl)
                {
                    _bone.ArriveAtFrame(frame, this, _animationState, false);
                }
            }

            // After the last keyframe the tween wraps to the first, except on the last play, where
            // the final frame is held.
            TransformFrame nextFrame = index + 1 < frames.Count ? frames[index + 1] : (isLastPlay ? null : frames[0]);

            // A NaN easing or a zero duration holds the frame's values until the next key.
            if (nextFrame != null && frame.Duration > 0 && !float.IsNaN(frame.TweenEasing))
            {
                float progress = Ease((position - frame.Position) / frame.Duration, frame.TweenEasing);
                Transform = frame.Transform.TweenTo(nextFrame.Transform, progress, frame.TweenRotate);
                Color = Color.Lerp(frame.Color, nextFrame.Color, progress);
            }
            else
            {
                Transform = frame.Transform;
                Color = frame.Color;
            }
        }

        private static float Ease(float progress, float easing)
        {
            float easedProgress;
            // Above 1, a sine ease-in-out is blended in by easing minus 1. In (0, 1] it is a
            // quadratic ease-out; below 0, a quadratic ease-in blended in by its magnitude; at 0
            // it is linear. Example: progress 0.5 with easing 0.5 eases to 0.75, then (0.75 - 0.5)
            // * 0.5 + 0.5 = 0.625.
            if (easing > 1)
            {
                easedProgress = 0.5f * (1 - (float)Math.Cos(progress * Math.PI));
                easing -= 1;
            }
            else if (easing > 0)
            {
                easedProgress = 1 - (1 - progress) * (1 - progress);
            }
            else if (easing < 0)
            {
                easedProgress = progress * progress;
                easing = -easing;
            }
            else
            {
                return progress;
            }
            return (easedProgress - progress) * easing + progress;
        }
    }
}
