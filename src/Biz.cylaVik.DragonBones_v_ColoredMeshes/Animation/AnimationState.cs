/*
 * Tracks one clip's playback on an armature: scaled time, play count and a fade weight. Each
 * advance updates the weight, moves time unless paused, and turns time into a loop index and a
 * position in the clip. It passes these to one TimelineState per animated bone and notifies the
 * armature when the clip-level frame or loop changes. Animation reads Weight and IsFadedOut to
 * blend and prune states.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using System.Collections.Generic;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation
{
    public class AnimationState
    {
        private Armature _armature;
        private AnimationData _clip;
        private int _playTimes;
        private Dictionary<string, TimelineState> _timelineStates = new Dictionary<string, TimelineState>();

        private float _timeScale;
        private float _time;
        /// <summary>
        /// Both start at -1 so the first advance always counts as arriving at a frame.
        /// </summary>
        private int _frameIndex = -1;
        private int _playTime = -1;

        private bool _isFadingOut;
        /// <summary>
        /// While this is set and a fade is still running, playback time stands still.
        /// </summary>
        private bool _pauseWhileFading;
        private float _fadeTime;
        private float _fadeTotalTime;
        /// <summary>
        /// Holds the weight at the moment fade-out began, so a state faded out partway through its
        /// fade-in declines from where it was.
        /// </summary>
        private float _fadeStartWeight;

        public int Layer { get; private set; }
        public string Group { get; private set; }
        public bool DisplayControl { get; private set; }
        public float Weight { get; private set; }
        public bool IsComplete { get; private set; }

        public bool IsPlaying
        {
            get { return !IsComplete && !_isFadingOut; }
        }

        public bool IsFadedOut
        {
            get { return _isFadingOut && Weight <= 0; }
        }

        public AnimationState(Armature armature, AnimationData clip, float fadeInTime, float timeScale, int playTimes,
            int layer, string group, bool displayControl, bool pauseFadeIn)
        {
            _armature = armature;
            _clip = clip;
            _timeScale = timeScale;
            _playTimes = playTimes;
            Layer = layer;
            Group = group;
            DisplayControl = displayControl;

            _fadeTotalTime = fadeInTime;
            _pauseWhileFading = pauseFadeIn;
            // Without a fade-in, the state starts at full weight.
            Weight = fadeInTime > 0 ? 0 : 1;

            foreach (TransformTimeline timeline in clip.Timelines)
            {
                // Timelines for bones that are not in the armature are dropped.
                Bone bone = armature.GetBone(timeline.Name);
                if (bone != null)
                {
                    _timelineStates[timeline.Name] = new TimelineState(bone, timeline, this);
                }
            }
        }

        public int GetMixingTransform(string timelineName)
        {
            return -1;
        }

        public TimelineState GetTimelineState(string timelineName)
        {
            TimelineState timelineState;
            _timelineStates.TryGetValue(timelineName, out timelineState);
            return timelineState;
        }

        public void FadeOut(float fadeOutTime, bool pauseBeforeFadeOutComplete)
        {
            _isFadingOut = true;
            _pauseWhileFading = pauseBeforeFadeOutComplete;
            _fadeStartWeight = Weight;
            _fadeTime = 0;
            // Replacing the fade total abandons any unfinished fade-in.
            _fadeTotalTime = fadeOutTime;

            if (fadeOutTime <= 0)
            {
                // A zero fade-out drops the weight at once, so the caller can remove the state in
                // the same call.
                Weight = 0;
            }
        }

        public void AdvanceTime(float passedTime)
        {
            // Judged before the weight update, so the tick that finishes a fade still leaves time
            // unchanged. A completed state also stops advancing.
            bool isPaused = IsComplete || (_pauseWhileFading && _fadeTime < _fadeTotalTime);

            UpdateWeight(passedTime);

            if (!isPaused)
            {
                _time += passedTime * _timeScale;
            }

            // Example with clip duration 2 and playTimes 3: time 5 gives loop 2 at position 1,
            // which is the last play. Time 6.4 reaches the end and is held at loop 2, position 2.
            // With playTimes of 0 or less the clip never ends. A zero-length clip gives loop 0 and
            // ends at once if playTimes is positive.
            bool isEndReached = _playTimes > 0 && _time >= _playTimes * _clip.Duration;
            int playTime = isEndReached ? _playTimes - 1 : (_clip.Duration > 0 ? (int)(_time / _clip.Duration) : 0);
            float position = isEndReached ? _clip.Duration : _time - playTime * _clip.Duration;
            bool isLastPlay = _playTimes > 0 && playTime == _playTimes - 1;

            foreach (TimelineState timelineState in _timelineStates.Values)
            {
                timelineState.Update(position, playTime, isLastPlay);
            }

            if (_clip.Frames.Count > 0)
            {
                int index = FrameIndexAt(_clip.Frames, position);
                // A change of loop alone also counts, so a clip with a single frame notifies again
                // on each loop.
                if (index != _frameIndex || playTime != _playTime)
                {
                    _frameIndex = index;
                    _playTime = playTime;
                    _armature.ArriveAtFrame(_clip.Frames[index], null, this, false);
                }
            }

            IsComplete = isEndReached;
        }

        /// <summary>
        /// Returns the last frame starting at or before position. It returns 0 when position
        /// precedes every frame or the list is empty. With starts at 0, 0.5 and 1, position 0.7
        /// gives 1 and position 1.0 gives 2.
        /// </summary>
        public static int FrameIndexAt<T>(List<T> frames, float position) where T : Frame
        {
            int index = 0;
            while (index + 1 < frames.Count && frames[index + 1].Position <= position)
            {
                index++;
            }
            return index;
        }

        private void UpdateWeight(float passedTime)
        {
            if (_fadeTotalTime <= 0)
            {
                Weight = _isFadingOut ? 0 : 1;
                return;
            }

            // Clamped so the weight settles exactly at 1 or 0. Example: fading out over 0.4 from
            // weight 0.8, after 0.1 the progress is 0.25 and the weight is 0.6.
            _fadeTime = System.Math.Min(_fadeTime + passedTime, _fadeTotalTime);
            float progress = _fadeTime / _fadeTotalTime;
            Weight = _isFadingOut ? _fadeStartWeight * (1 - progress) : progress;
        }
    }
}
