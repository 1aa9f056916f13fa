/*
 * One shared clock keeps a list of animatables and steps them all with the same passed time, in
 * the order they were added.
 */
using System.Collections.Generic;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation
{
    public class WorldClock
    {
        public static readonly WorldClock Clock = new WorldClock();

        private List<IAnimatable> _animatables = new List<IAnimatable>();

        private bool Contains(IAnimatable animatable)
        {
            return _animatables.Contains(animatable);
        }

        public void Add(IAnimatable animatable)
        {
            // Adding the same animatable twice has no effect.
            if (!Contains(animatable))
            {
                _animatables.Add(animatable);
            }
        }

        public void Remove(IAnimatable animatable)
        {
            _animatables.Remove(animatable);
        }

        public void AdvanceTime(float passedTime)
        {
            // Iterates a copy and rechecks membership. One removed earlier in the same tick is
            // skipped, and one added during the tick waits for the next tick.
            foreach (IAnimatable animatable in _animatables.ToArray())
            {
                if (Contains(animatable))
                {
                    animatable.AdvanceTime(passedTime);
                }
            }
        }
    }
}
