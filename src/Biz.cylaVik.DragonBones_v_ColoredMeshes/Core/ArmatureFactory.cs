/*
 * Builds armatures from skeleton JSON loaded through Resources, caching parsed skeletons by name
 * across all factories. The public BuildArmature sets _skeleton and _frameRate, which the private
 * overload and every parse step read, so nested armatures come from the same skeleton. Setup
 * transforms are read as global and made local to each parent bone, and slots come from the first
 * skin, with displays built as child armatures, meshes or atlas quads. Animations are parsed with
 * times in seconds, and bone frames are rewritten as offsets from each bone's origin.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Display;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Textures;
using Com.Norbenia.Geom;
using Com.Viperstudio.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Core
{
    public class ArmatureFactory
    {
        private const float ZDepth = 0.1f;
        /// <summary>
        /// Skews in the JSON are in degrees; multiplying by this converts them to radians.
        /// </summary>
        private const float DegreesToRadians = (float)(Math.PI / 180);

        /// <summary>
        /// Static, so every factory shares it. The key is the skeleton name only, so a second path
        /// under a name already cached loads nothing.
        /// </summary>
        private static Dictionary<string, Dictionary<string, object>> _skeletonsByName = new Dictionary<string, Dictionary<string, object>>();

        private string _pathToMeshes;
        private string _pathToTextureAtlas;
        private string _pathToTexture;
        private bool _isUILayer;

        private Dictionary<string, object> _skeleton;
        private float _frameRate;
        private TextureAtlas _textureAtlas;

        public ArmatureFactory(string pathToMeshes, string pathToTextureAtlas, string pathToTexture, bool isUILayer)
        {
            _pathToMeshes = pathToMeshes;
            _pathToTextureAtlas = pathToTextureAtlas;
            _pathToTexture = pathToTexture;
            _isUILayer = isUILayer;
        }

        /// <summary>
        /// Created on first use, so an armature with only mesh and child-armature displays never
        /// loads the atlas.
        /// </summary>
        private TextureAtlas TextureAtlas
        {
            get
            {
                if (_textureAtlas == null)
                {
                    _textureAtlas = new TextureAtlas(_pathToTextureAtlas, _pathToTexture);
                }
                return _textureAtlas;
            }
        }

        public Armature BuildArmature(string armatureName, string skeletonName, string pathToSkeleton)
        {
            // TryGetValue writes straight into _skeleton. On a miss, the JSON is loaded, parsed
            // and cached.
            if (!_skeletonsByName.TryGetValue(skeletonName, out _skeleton))
            {
                string skeletonJson = Resources.Load<TextAsset>(pathToSkeleton).text;
                _skeleton = (Dictionary<string, object>)Json.Deserialize(new StringReader(skeletonJson));
                _skeletonsByName.Add(skeletonName, _skeleton);
            }
            // A missing frameRate means 24, so an animation of 48 frames lasts 2 seconds.
            _frameRate = GetFloat(_skeleton, "frameRate", 24);

            return BuildArmature(armatureName);
        }

        private Armature BuildArmature(string armatureName)
        {
            // An armature name absent from the skeleton yields null here, and the next GetList
            // call then throws.
            var armatureData = GetList(_skeleton, "armature").Find((data) => { return (string)data["name"] == armatureName; });
            var armature = new Armature(new ArmatureDisplay(armatureName, _isUILayer), ZDepth, armatureName);

            // Every global transform is gathered first, so a child can be made local to a parent
            // that is listed after it.
            var boneGlobals = new Dictionary<string, DBTransform>();
            foreach (var boneData in GetList(armatureData, "bone"))
            {
                boneGlobals[(string)boneData["name"]] = ParseTransform(GetDictionary(boneData, "transform"));
            }
            foreach (var boneData in GetList(armatureData, "bone"))
            {
                string name = (string)boneData["name"];
                string parentName = GetString(boneData, "parent");
                // Root bones keep their global setup transform as their origin.
                DBTransform origin = parentName == null ? boneGlobals[name] : ToLocal(boneGlobals[name], boneGlobals[parentName]);
                armature.AddBone(new Bone(name, parentName, origin));
            }

            // Only the first skin is read.
            foreach (var slotData in GetList(GetList(armatureData, "skin")[0], "slot"))
            {
                armature.AddSlot(BuildSlot(armature, slotData, boneGlobals));
            }

            // This must run before the animations are parsed, because ParseAnimation walks
            // armature.Bones in their sorted order and reads each bone's Parent.
            armature.UpgradeParentingAndSortBones();

            foreach (var animationData in GetList(armatureData, "animation"))
            {
                armature.Animation.AnimationDataList.Add(ParseAnimation(armature, animationData, boneGlobals));
            }

            // The setup pose is computed and pushed to the display before the armature is
            // returned: first transforms, then positions, then display and colors, and bounds
            // last.
            armature.UpdateBonesAndSlotsTransforms();
            armature.Display.UpdatePositions(armature.Slots, armature.ZDepth);
            armature.Display.UpdateDisplay(armature.Slots, armature.UpdateColors);
            armature.RecalculateBounds();

            return armature;
        }

        private Slot BuildSlot(Armature armature, Dictionary<string, object> slotData, Dictionary<string, DBTransform> boneGlobals)
        {
            string name = (string)slotData["name"];
            string parentName = (string)slotData["parent"];
            var displaysData = GetList(slotData, "display");

            ISlotContainerDisplay containerDisplay = new SlotContainerDisplay(name, _isUILayer);
            // Each display entry becomes one slot display, in the JSON's order.
            containerDisplay.SlotDisplays = displaysData.ConvertAll((displayData) => { return BuildSlotDisplay(armature, displayData); });

            // The slot's origin is its first display's transform made local to the parent bone's
            // setup global. A slot without displays gets a default transform.
            DBTransform origin = displaysData.Count == 0 ? new DBTransform()
                : ToLocal(ParseTransform(GetDictionary(displaysData[0], "transform")), boneGlobals[parentName]);

            return new Slot(name, parentName, origin, containerDisplay, (int)GetFloat(slotData, "z", 0));
        }

        private ISlotDisplay BuildSlotDisplay(Armature armature, Dictionary<string, object> displayData)
        {
            string name = (string)displayData["name"];
            var transformData = GetDictionary(displayData, "transform");
            // A missing transform gives null data, and GetFloat then yields a pivot of 0.
            float pivotX = GetFloat(transformData, "pX", 0);
            float pivotY = GetFloat(transformData, "pY", 0);

            // A nested armature is built from the same skeleton, attached to its parent, and
            // started on its first animation if it has one.
            if (GetString(displayData, "type") == "armature")
            {
                Armature childArmature = BuildArmature(name);
                armature.AddChildArmature(childArmature);
                if (childArmature.Animation.AnimationDataList.Count > 0)
                {
                    childArmature.Animation.GotoAndPlay(childArmature.Animation.AnimationDataList[0].Name);
                }
                return new ChildArmatureSlotDisplay(childArmature, name, pivotX, pivotY, _isUILayer);
            }

            // A mesh asset named after the display under _pathToMeshes takes precedence. Otherwise
            // the display is a quad from the texture atlas.
            if (Resources.Load<Mesh>(_pathToMeshes + name) != null)
            {
                return new MeshSlotDisplay(_pathToMeshes, name, pivotX, pivotY);
            }

            return new QuadSlotDisplay(TextureAtlas, name, pivotX, pivotY);
        }

        private AnimationData ParseAnimation(Armature armature, Dictionary<string, object> data, Dictionary<string, DBTransform> boneGlobals)
        {
            // Duration is converted from frames to seconds, while fadeInTime is taken as given,
            // and loop becomes the play count.
            var animationData = new AnimationData((string)data["name"], GetFloat(data, "duration", 0) / _frameRate,
                GetFloat(data, "fadeInTime", 0), (int)GetFloat(data, "loop", 0));

            // Clip-level frames carry only timing and an action.
            ParseFrames(GetList(data, "frame"), animationData.Frames, (frameData) => { return new Frame(); });

            foreach (var timelineData in GetList(data, "timeline"))
            {
                var timeline = new TransformTimeline((string)timelineData["name"]);
                ParseFrames(GetList(timelineData, "frame"), timeline.Frames, (frameData) => { return ParseTransformFrame(frameData, timeline); });
                // Timelines without frames are dropped, since TimelineState reads frame 0.
                if (timeline.Frames.Count > 0)
                {
                    animationData.Timelines.Add(timeline);
                }
            }

            // Version 2.3 frames hold global transforms: children first, each is made relative to its parent
            // at the same position (parent frames still global), then to its bone's origin.
            for (int i = armature.Bones.Count - 1; i >= 0; i--)
            {
                Bone bone = armature.Bones[i];
                TransformTimeline timeline = animationData.GetTimeline(bone.Name);
                if (timeline == null)
                {
                    continue;
                }

                TransformTimeline parentTimeline = bone.Parent == null ? null : animationData.GetTimeline(bone.Parent.Name);
                foreach (TransformFrame frame in timeline.Frames)
                {
                    // Root bones keep their frame transform. Other bones are made local to the
                    // parent's global at the same time, or to the parent's setup global when the
                    // parent has no timeline.
                    DBTransform local = bone.Parent == null ? frame.Transform
                        : ToLocal(frame.Transform, GlobalAt(parentTimeline, frame.Position, boneGlobals[bone.Parent.Name]));
                    DBTransform origin = bone.TransformOrigin;

                    // Stored as a difference from the bone's origin, scales included. Origin X 10
                    // and local X 15 give 5, and origin scale 1 with local 1.2 gives 0.2, matching
                    // the zero-scale start of Animation's blend.
                    frame.Transform = new DBTransform
                    {
                        X = local.X - origin.X,
                        Y = local.Y - origin.Y,
                        SkewX = DBTransform.FormatRadian(local.SkewX - origin.SkewX),
                        SkewY = DBTransform.FormatRadian(local.SkewY - origin.SkewY),
                        ScaleX = local.ScaleX - origin.ScaleX,
                        ScaleY = local.ScaleY - origin.ScaleY
                    };
                }
            }

            return animationData;
        }

        private void ParseFrames<T>(List<Dictionary<string, object>> framesData, List<T> frames, Func<Dictionary<string, object>, T> createFrame) where T : Frame
        {
            // Positions accumulate the durations: 6, 12 and 6 frames at 24 per second start at 0,
            // 0.25 and 0.75 s.
            float position = 0;
            foreach (var frameData in framesData)
            {
                T frame = createFrame(frameData);
                frame.Position = position;
                frame.Duration = GetFloat(frameData, "duration", 0) / _frameRate;
                frame.Action = GetString(frameData, "action");

                position += frame.Duration;
                frames.Add(frame);
            }
        }

        private TransformFrame ParseTransformFrame(Dictionary<string, object> frameData, TransformTimeline timeline)
        {
            // A frame is hidden if hide is nonzero or displayIndex is negative. TweenEasing is NaN
            // when absent, which TimelineState treats as no tween.
            var frame = new TransformFrame
            {
                Visible = GetFloat(frameData, "hide", 0) == 0 && GetFloat(frameData, "displayIndex", 0) >= 0,
                TweenEasing = GetFloat(frameData, "tweenEasing", float.NaN),
                TweenRotate = (int)GetFloat(frameData, "tweenRotate", 0),
                Transform = ParseTransform(GetDictionary(frameData, "transform"))
            };

            var colorData = GetDictionary(frameData, "colorTransform");
            if (colorData != null)
            {
                // Multipliers are percentages, with 100 meaning 1. The Color constructor takes
                // red, green and blue, then alpha.
                frame.Color = new Color(GetFloat(colorData, "rM", 100) / 100, GetFloat(colorData, "gM", 100) / 100,
                    GetFloat(colorData, "bM", 100) / 100, GetFloat(colorData, "aM", 100) / 100);
                // A single colored frame marks the whole timeline as colored.
                timeline.HasColor = true;
            }

            return frame;
        }

        /// <summary>
        /// Unlike TimelineState, this interpolates linearly without easing and does not wrap past
        /// the last frame.
        /// </summary>
        private static DBTransform GlobalAt(TransformTimeline timeline, float position, DBTransform setupGlobal)
        {
            if (timeline == null)
            {
                return setupGlobal;
            }

            int index = AnimationState.FrameIndexAt(timeline.Frames, position);
            TransformFrame frame = timeline.Frames[index];
            if (index + 1 < timeline.Frames.Count && frame.Duration > 0 && !float.IsNaN(frame.TweenEasing))
            {
                return frame.Transform.TweenTo(timeline.Frames[index + 1].Transform, (position - frame.Position) / frame.Duration, frame.TweenRotate);
            }
            return frame.Transform;
        }

        private static DBTransform ToLocal(DBTransform global, DBTransform parent)
        {
            // The parent's matrix is built from its scales and skews, inverted, and applied to the
            // global position, while skews subtract and scales pass through unchanged. With a
            // parent at (100, 0), no skew and scale 1, global (110, 5) becomes local (10, 5).
            var matrix = new Matrix(
                parent.ScaleX * (float)Math.Cos(parent.SkewY), parent.ScaleX * (float)Math.Sin(parent.SkewY),
                -parent.ScaleY * (float)Math.Sin(parent.SkewX), parent.ScaleY * (float)Math.Cos(parent.SkewX),
                parent.X, parent.Y);
            matrix.Invert();

            return new DBTransform
            {
                X = matrix.A * global.X + matrix.C * global.Y + matrix.Tx,
                Y = matrix.B * global.X + matrix.D * global.Y + matrix.Ty,
                SkewX = DBTransform.FormatRadian(global.SkewX - parent.SkewX),
                SkewY = DBTransform.FormatRadian(global.SkewY - parent.SkewY),
                ScaleX = global.ScaleX,
                ScaleY = global.ScaleY
            };
        }

        /// <summary>
        /// Absent keys give 0 for positions and skews and 1 for scales, and null data gives every
        /// default.
        /// </summary>
        private static DBTransform ParseTransform(Dictionary<string, object> data)
        {
            return new DBTransform
            {
                X = GetFloat(data, "x", 0),
                Y = GetFloat(data, "y", 0),
                SkewX = GetFloat(data, "skX", 0) * DegreesToRadians,
                SkewY = GetFloat(data, "skY", 0) * DegreesToRadians,
                ScaleX = GetFloat(data, "scX", 1),
                ScaleY = GetFloat(data, "scY", 1)
            };
        }

        private static List<Dictionary<string, object>> GetList(Dictionary<string, object> data, string key)
        {
            object value;
            // A missing key or a value that is not a list gives an empty list. Items that are not
            // dictionaries make the cast throw.
            if (data.TryGetValue(key, out value) && value is List<object>)
            {
                return ((List<object>)value).ConvertAll((item) => { return (Dictionary<string, object>)item; });
            }
            return new List<Dictionary<string, object>>();
        }

        private static Dictionary<string, object> GetDictionary(Dictionary<string, object> data, string key)
        {
            object value;
            // A missing key or a value of another type gives null.
            return data.TryGetValue(key, out value) ? value as Dictionary<string, object> : null;
        }

        private static string GetString(Dictionary<string, object> data, string key)
        {
            object value;
            return data.TryGetValue(key, out value) ? value as string : null;
        }

        private static float GetFloat(Dictionary<string, object> data, string key, float defaultValue)
        {
            object value;
            // Null data or a null value gives the default. Convert.ToSingle accepts whichever
            // numeric type the parser boxed.
            return data != null && data.TryGetValue(key, out value) && value != null ? Convert.ToSingle(value) : defaultValue;
        }
    }
}
