/*
 * Ties an animated skeleton together. It owns the bones, the slots, any nested child armatures and
 * one Animation bound to it. Each tick runs through AdvanceTime: while the animation plays, it
 * advances the animation, recomputes bone and then slot transforms, and pushes positions to the
 * display. Colors and visibility are then applied, and the same time step is passed to every child
 * armature. After adding all bones and slots, call UpgradeParentingAndSortBones before the first
 * update, because transforms read their parent's already-updated global values.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Display;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes
{
    public class Armature : IAnimatable
    {
		/// <summary>
		/// Refreshed only by RecalculateBounds; GetWorldBounds forces that refresh, GetLocalBounds
		/// does not.
		/// </summary>
		private Bounds _worldBounds;
		private Bounds _localBounds;

		public IArmatureDisplay Display { get; private set; }

		/// <summary>
		/// Depth range the display spreads slots over along z; see ArmatureDisplay.UpdateTransforms
		/// for how ZOrder maps into it.
		/// </summary>
		public float ZDepth { get; private set; }

		public string Name { get; private set; }

		public List<Slot> Slots { get; private set; }

		public List<Bone> Bones { get; private set; }

		public List<Armature> ChildArmatures { get; private set; }

		public Animation.Animation Animation { get; private set; }

		/// <summary>
		/// When false, the display skips its whole color pass, including the MarkColorAsApplied
		/// calls on slots.
		/// </summary>
		public bool UpdateColors { get; private set; }

		public Armature(IArmatureDisplay display, float zDepth, string name)
        {
			Name = name;
			this.Display = display;
			ZDepth = zDepth;
			// The animation receives this armature so it can reach bones and slots by name.
			Animation = new Animation.Animation(this);
			Slots = new List<Slot>();
			Bones = new List<Bone>();
			ChildArmatures = new List<Armature>();
			UpdateColors = true;
		}



        public void ChangeZDepth(float zDepth)
        {
			ZDepth = zDepth;
        }

        /// <summary>
        /// Recurses through the child armature tree, so pausing the root pauses every nested
        /// armature too.
        /// </summary>
        public void PauseColorChanging()
        {
			UpdateColors = false;
			ChildArmatures.ForEach ((childArmature) => {
				childArmature.PauseColorChanging ();
			});
		}

		public void ResumeColorChanging()
		{
			UpdateColors = true;
			ChildArmatures.ForEach((childArmature) => {
				childArmature.ResumeColorChanging();
			});
		}

		public Slot GetSlot(string slotName)
        {
			return Slots.Find((slot) => { return slot.Name == slotName; });
        }

        public void ChangeColor(Color color)
        {
			Slots.ForEach ((slot) => { slot.ChangeColor(color); });
		}

        public void ChangeBaseColor(Color color)
        {
			Slots.ForEach((slot) => { slot.ChangeBaseColor(color); });
		}

        public void ChangeGlobalColor(Color color)
        {
			Slots.ForEach((slot) => { slot.ChangeGlobalColor(color); });
		}

        public Bounds GetWorldBounds()
        {
			RecalculateBounds();
			return _worldBounds;
        }

        public Bounds GetLocalBounds()
        {
			return _localBounds;
        }

        /// <summary>
        /// Advancing by zero time while playing applies the first frame's pose. Stop must come
        /// afterwards, because AdvanceTime only updates transforms while the animation is playing.
        /// </summary>
        public void GoFirstFrame(string animationName)
        {
			Animation.GotoAndPlay(animationName);
			((IAnimatable)this).AdvanceTime(0);
			Animation.Stop();
		}

        /// <summary>
        /// Seeks to 0.01 before the duration, so a 2-second animation is advanced by 1.99, landing
        /// just short of the end rather than exactly on it.
        /// </summary>
        public void GoLastFrame(string animationName)
        {
			Animation.GotoAndPlay(animationName);
			float endTime = Animation.AnimationDataList.Find((ad) => { return ad.Name.Equals(animationName); }).Duration;
			((IAnimatable)this).AdvanceTime(endTime - 0.01f);
			Animation.Stop();
		}

        public void AddMeshColliders()
        {
			Slots.ForEach((slot) => { slot.AddMeshColliders(); });
        }

        public void AddBox2DColliders()
        {
			Slots.ForEach((slot) => { slot.AddBox2DColliders(); });
		}

		public void AddBone(Bone bone)
		{
			Bones.Add(bone);
		}

		public void AddSlot(Slot slot)
		{
			Slots.Add(slot);
		}

		public void AddChildArmature(Armature childArmature)
		{
			ChildArmatures.Add(childArmature);
		}

		public Armature GetChildArmature(string armatureName)
		{
			return ChildArmatures.Find((armature) => { return armature.Name.Equals(armatureName); });
		}

		/// <summary>
		/// Parent links must exist before SortBones, which computes each bone's depth by walking
		/// Parent.
		/// </summary>
		public void UpgradeParentingAndSortBones()
		{
			UpgradeBonesParenting();
			UpgradeSlotsParenting();

			SortBones();
		}

		/// <summary>
		/// Bones go before slots because a slot's transform reads its parent bone's global matrix.
		/// </summary>
		public void UpdateBonesAndSlotsTransforms()
		{
			Bones.ForEach((bone) => { bone.UpdateTransforms(); });
			Slots.ForEach((slot) => { slot.UpdateTransforms(); });
		}

        /// <summary>
        /// Unions the world bounds of every display in every slot, then maps the min and max
        /// corners into the display transform's local space. Only those two corners are
        /// transformed, so the local box comes from those two points alone.
        /// </summary>
        public void RecalculateBounds()
        {
			// Starts at the opposite extremes so the first display's bounds replace both corners.
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);

			foreach (var slot in Slots)
            {
				foreach (var slotDisplay in slot.ContainerDisplay.SlotDisplays)
                {
					var slotBounds = slotDisplay.GetWorldBounds();
					min = new Vector3(Mathf.Min(min.x, slotBounds.min.x), Mathf.Min(min.y, slotBounds.min.y), Mathf.Min(min.z, slotBounds.min.z));
					max = new Vector3(Mathf.Max(max.x, slotBounds.max.x), Mathf.Max(max.y, slotBounds.max.y), Mathf.Max(max.z, slotBounds.max.z));
				}
            }

			_worldBounds = new Bounds();
			_worldBounds.SetMinMax(min, max);

			var bottomLeftPoint = Display.UnityTransform.worldToLocalMatrix.MultiplyPoint(_worldBounds.min);
			var topRightPoint   = Display.UnityTransform.worldToLocalMatrix.MultiplyPoint(_worldBounds.max);

			_localBounds = new Bounds();
			_localBounds.SetMinMax(bottomLeftPoint, topRightPoint);
		}

		public Bone GetBone(string boneName)
        {
			return Bones.Find((bone) => { return bone.Name.Equals(boneName); });
        }

        /// <summary>
        /// A frame's action switches this armature to the named animation, but only while the
        /// current state is playing.
        /// </summary>
        public void ArriveAtFrame(Frame frame, TimelineState timelineState, AnimationState animationState, bool isCross)
        {
            if (frame.Action != null && animationState.IsPlaying)
            {
                Animation.GotoAndPlay(frame.Action);
            }
        }

		/// <summary>
		/// Animation and transforms advance only while playing. Display colors, visibility and
		/// child armatures are updated on every call, so color changes on a stopped armature still
		/// show up.
		/// </summary>
		void IAnimatable.AdvanceTime(float passedTime)
		{
			if (Animation.IsPlaying)
			{
				Animation.AdvanceTime(passedTime);
				UpdateBonesAndSlotsTransforms();
				Display.UpdatePositions(Slots, ZDepth);
			}
			Display.UpdateDisplay(Slots, UpdateColors);
			AdvanceTimeForChildArmatures(passedTime);
		}

        private void AdvanceTimeForChildArmatures(float passedTime)
        {
			foreach (Armature childArmature in ChildArmatures)
			{
				((IAnimatable)childArmature).AdvanceTime(passedTime);
			}
		}

        /// <summary>
        /// A bone whose ParentName matches no bone keeps a null Parent and acts as a root. Each
        /// GetBone call is a linear search over Bones.
        /// </summary>
        private void UpgradeBonesParenting()
        {
			foreach (Bone bone in Bones)
            {
				Bone parentBone = GetBone(bone.ParentName);
                if (parentBone != null)
                {
					bone.SetParent(parentBone);
					parentBone.AddChild(bone);
				}
			}
        }

		/// <summary>
		/// Every slot is attached to the bone named by its ParentName, and is also registered as
		/// that bone's child.
		/// </summary>
		private void UpgradeSlotsParenting()
        {
			foreach (Slot slot in Slots)
			{
				Bone parentBone = GetBone(slot.ParentName);
                slot.SetParent(parentBone);
                parentBone.AddChild(slot);
			}
		}

		/// <summary>
		/// Pairs a bone with its depth in the hierarchy for sorting.
		/// </summary>
		private class BoneAndLevel
		{
			public Bone Bone { get; private set; }
			public int Level { get; private set; }

			public BoneAndLevel(Bone bone, int level)
            {
				Bone = bone;
				Level = level;
			}
		}

		/// <summary>
		/// Depth counts ancestors: a root is 0 and a child of a root is 1. After sorting by depth,
		/// every parent precedes its children, so UpdateBonesAndSlotsTransforms sees updated parent
		/// matrices. List.Sort is not stable, so bones of equal depth may change order.
		/// </summary>
		private void SortBones()
		{
			var boneLevels = new List<BoneAndLevel>();

            foreach (Bone bone in Bones)
            {
				int level = 0;
				Bone parentBone = bone.Parent;
                while (parentBone != null)
                {
					parentBone = parentBone.Parent;
					level += 1;
				}

				boneLevels.Add(new BoneAndLevel(bone, level));
			}

			boneLevels.Sort((a, b) => { return a.Level.CompareTo(b.Level); });

			// Writes the sorted order back into the same list in place.
			for (int i = 0; i < Bones.Count; i++)
            {
				Bones[i] = boneLevels[i].Bone;
            }
		}
    }
}
