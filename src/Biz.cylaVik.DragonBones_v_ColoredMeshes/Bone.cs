/*
 * A skeleton node that, besides its transform, keeps a list of the bones and slots parented to it.
 * When an animation frame arrives, it sends the frame's action to child armatures shown in its
 * direct slots and applies a transform frame's visibility. Color and visibility changes reach only
 * direct slot children; they do not recurse through child bones.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Core;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes
{
    public class Bone : DBObject
    {
        public int ScaleMode { get; set; }

		private List<DBObject> _children;

        public Bone(string name, string parentName, DBTransform transformOrigin): base(name, parentName)
        {
            TransformOrigin = transformOrigin;

            _children = new List<DBObject>();

			// DBObject multiplies in the parent's scale only when Parent.ScaleMode >= _scaleType.
			// With these defaults, 1 >= 2 is false, so a bone ignores its parent bone's scale
			// unless that parent's ScaleMode is raised to 2 or more.
			_scaleType = 2;
			ScaleMode = 1;
        }

        /// <summary>
        /// Walks up the child's Parent chain and is true only if this bone is a strict ancestor; a
        /// bone does not contain itself.
        /// </summary>
        public bool Contains(DBObject child)
        {
            if (child == this)
            {
                return false;
            }
            DBObject ancestor = child;
            while( (ancestor != this) && (ancestor != null) )
            {
                ancestor = ancestor.Parent;
            }
            return ancestor == this;
        }

        public void AddChild(DBObject child)
        {
            _children.Add(child);
        }

        public void ArriveAtFrame(Frame frame, TimelineState timelineState, AnimationState animationState, bool isCross)
        {
			if (frame != null)
			{
				int mixingType = animationState.GetMixingTransform(Name);

				if (frame.Action != null)
				{
					// Only direct slot children are visited, and only their child-armature
					// displays are switched to the frame's action.
					foreach (var child in _children)
					{
                        if (child is Slot)
						{
							foreach (var slotDisplay in (child as Slot).ContainerDisplay.SlotDisplays)
							{
								if (slotDisplay.IsChildArmature)
								{
									slotDisplay.ChildArmature.Animation.GotoAndPlay(frame.Action);
								}
							}
						}
					}
				}

				if (frame is TransformFrame)
				{
					ChangeVisibility((frame as TransformFrame).Visible);
				}
			}
        }

		/// <summary>
		/// The arguments arrive in a, r, g, b order and are reordered into Color's r, g, b, a.
		/// </summary>
		public void UpdateColor(float aMultiplier, float rMultiplier, float gMultiplier, float bMultiplier)
		{
			foreach (var child in _children)
			{
				if (child is Slot)
				{
					Slot slot = (Slot)child;
					slot.ChangeColor(new Color(rMultiplier, gMultiplier, bMultiplier, aMultiplier));
				}
			}
		}

		public void ChangeVisibility(bool isVisible)
		{
			foreach (var child in _children)
			{
				if (child is Slot)
				{
					Slot slot = (Slot)child;
					slot.ChangeVisibility(isVisible);
				}
			}
		}
    }
}
