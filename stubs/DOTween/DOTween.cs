// Stand-in for DOTween (DG.Tweening): the Transform tweens the game calls, advanced by the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only five of DOTween's eases exist in this stub.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        Linear,
        InQuart,
        OutBack,
        OutElastic
    }

    public class Tweener
    {
        private readonly float _duration;
        private readonly Action _start;
        private readonly Action<float> _apply;
        private bool _started;
        private float _elapsed;
        private Ease _ease = Ease.OutQuad;
        private Action _onComplete;

        internal readonly Transform target;
        internal bool killed;

        // start reads the start value when the tween starts; apply sets the value at an eased position (0 = start, 1 = end).
        internal Tweener(Transform target, float duration, Action start, Action<float> apply)
        {
            this.target = target;
            _duration = duration;
            _start = start;
            _apply = apply;
            TweenRunner.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        internal void Advance(float deltaTime)
        {
            _elapsed += deltaTime;
            if (_elapsed < _duration)
            {
                Apply(Evaluate(_elapsed / _duration));
            }
            else
            {
                killed = true;
                Apply(1f);
                if (_onComplete != null)
                {
                    _onComplete();
                }
            }
        }

        private void Apply(float position)
        {
            if (!_started)
            {
                _started = true;
                _start();
            }
            _apply(position);
        }

        private float Evaluate(float t)
        {
            switch (_ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.OutBack:
                    const float overshoot = 1.70158f;
                    t -= 1;
                    return t * t * ((overshoot + 1) * t + overshoot) + 1;
                case Ease.OutElastic:
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                default:
                    return t * (2 - t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = target.localScale, t => target.localScale = start + (endValue - start) * t);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOMoveAxis(target, endValue, duration, false, false);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOMoveAxis(target, endValue, duration, true, true);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOMoveAxis(target, endValue, duration, false, true);
        }

        /// <summary>
        /// The complete flag is ignored here, and tweens are only marked killed; DOTween with
        /// complete set to true first jumps them to their end values and runs their OnComplete
        /// callbacks.
        /// </summary>
        public static void DOKill(this Transform target, bool complete = false)
        {
            TweenRunner.Kill(target);
        }

        // Tweens the x (else y) coordinate of the local (else world) position.
        private static Tweener DOMoveAxis(Transform target, float endValue, float duration, bool x, bool local)
        {
            float start = 0;
            return new Tweener(target, duration, () =>
            {
                Vector3 position = local ? target.localPosition : target.position;
                start = x ? position.x : position.y;
            }, t =>
            {
                Vector3 position = local ? target.localPosition : target.position;
                float value = start + (endValue - start) * t;
                position = x ? new Vector3(value, position.y, position.z) : new Vector3(position.x, value, position.z);
                if (local)
                {
                    target.localPosition = position;
                }
                else
                {
                    target.position = position;
                }
            });
        }
    }

    // The "[DOTween]" object that advances every tween each frame; made on the first tween, again after a player reset.
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner _instance;

        private readonly List<Tweener> _tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (_instance == null)
            {
                GameObject runner = new GameObject("[DOTween]");
                DontDestroyOnLoad(runner);
                _instance = runner.AddComponent<TweenRunner>();
            }
            _instance._tweens.Add(tween);
        }

        internal static void Kill(Transform target)
        {
            if (_instance == null)
            {
                return;
            }
            foreach (Tweener tween in _instance._tweens)
            {
                if (tween.target == target)
                {
                    tween.killed = true;
                }
            }
        }

        private void Update()
        {
            foreach (Tweener tween in _tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                if (tween.target == null)
                {
                    tween.killed = true;
                }
                else
                {
                    tween.Advance(Time.deltaTime);
                }
            }
            _tweens.RemoveAll(tween => tween.killed);
        }
    }
}
