/*
 * xUnit tests for the skeletal animation library and for MeshUtil's mesh builders. AnimationRules
 * writes a small skeleton file and a quad mesh into a fresh Game's server folder and builds an
 * armature from them. It then drives the armature through IAnimatable.AdvanceTime or by jumping
 * straight to frames, and reads back the bone's global X and the first vertex color of the
 * rendered mesh. MeshShapeRules calls MeshUtil directly, without a Game, and checks vertex and
 * index counts, radii and bounding boxes with a float comparer that allows a small error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Core;
using UnityEngine;
using Velterel.View.Utils;
using Xunit;

namespace AbcSong.Tests
{
    // A one-second move of bone "arm" from x 0 to 10 while its red goes from 1 to 0, played once, twice and forever.
    public class AnimationRules
    {
        /// <summary>
        /// The frameRate is 10 and each animation lasts 10 frames, so one play takes one second.
        /// The rM values 100 and 0 are read as red 1 and 0, which is what the 0.5 expected at the
        /// midpoint requires. The loop values 1, 2 and 0 give one play, two plays and endless play.
        /// </summary>
        const string Skeleton = @"{""name"": ""T"", ""version"": ""2.3"", ""frameRate"": 10, ""armature"": [{""name"": ""T"",
            ""bone"": [{""name"": ""root""}, {""name"": ""arm"", ""parent"": ""root""}],
            ""skin"": [{""name"": """", ""slot"": [{""name"": ""box"", ""parent"": ""arm"", ""display"": [{""name"": ""box"", ""type"": ""image""}]}]}],
            ""animation"": [
              {""name"": ""once"", ""duration"": 10, ""loop"": 1, ""timeline"": [{""name"": ""arm"", ""frame"": [
                {""duration"": 10, ""tweenEasing"": 0, ""transform"": {""x"": 0}, ""colorTransform"": {""rM"": 100}},
                {""duration"": 0, ""transform"": {""x"": 10}, ""colorTransform"": {""rM"": 0}}]}]},
              {""name"": ""twice"", ""duration"": 10, ""loop"": 2, ""timeline"": [{""name"": ""arm"", ""frame"": [{""duration"": 10}]}]},
              {""name"": ""forever"", ""duration"": 10, ""loop"": 0, ""timeline"": [{""name"": ""arm"", ""frame"": [{""duration"": 10}]}]}]}]}";

        /// <summary>
        /// The skeleton file and the box mesh must be on disk before Player.Reset and the factory
        /// call, since both are pointed at the Game's server folder. The same Game instance can
        /// only be passed here once, because this rewrites and resets its folders.
        /// </summary>
        static Armature Build(Game game)
        {
            Directory.CreateDirectory(Path.Combine(game.Server, "T"));
            File.WriteAllText(Path.Combine(game.Server, "T/skeleton.json"), Skeleton);
            // Writes a unit square as an OBJ file: four corner vertices and one four-sided face.
            File.WriteAllText(Path.Combine(game.Server, "T/box.obj"), "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nf 1 2 3 4\n");
            Player.Reset(game.Data, game.Server, game.Server);
            return new ArmatureFactory("T/", "T/atlas", "T/texture", false).BuildArmature("T", "TestSkeleton", "T/skeleton");
        }

        static float ArmX(Armature armature)
        {
            // Reads the bone's global transform, so any parent transform is included in the value.
            return armature.GetBone("arm").TransformGlobal.X;
        }

        static Color MeshColor(Armature armature)
        {
            // Takes the first MeshFilter under the armature's display and returns the color of its
            // vertex 0, which stands in for the whole slot's tint.
            return armature.Display.UnityTransform.GetComponentsInChildren<MeshFilter>()[0].sharedMesh.colors[0];
        }

        [Fact]
        public void KeyFramesTweenPositionAndColor()
        {
            using (var game = new Game())
            {
                Armature armature = Build(game);
                armature.Animation.GotoAndPlay("once");
                ((IAnimatable)armature).AdvanceTime(0.5f);
                // Half a second is half of the one-second tween, so x goes 0 + 10 × 0.5 = 5 and
                // red goes 1 − 0.5 = 0.5.
                Assert.Equal(5, ArmX(armature), 3);
                Assert.Equal(0.5f, MeshColor(armature).r, 3);
                // Jumping back to the first frame must reset the bone even after time has
                // advanced.
                armature.GoFirstFrame("once");
                Assert.Equal(0, ArmX(armature), 3);
                armature.GoLastFrame("once");
                // The last frame lands just short of the end value, at 9.9 rather than 10, so this
                // check uses only two digits of precision.
                Assert.Equal(9.9f, ArmX(armature), 2);
            }
        }

        [Fact]
        public void CompletesOnceAfterItsPlays()
        {
            using (var game = new Game())
            {
                Armature armature = Build(game);
                int completed = 0;
                armature.Animation.OnComplete = () => completed++;
                armature.Animation.GotoAndPlay("twice");
                ((IAnimatable)armature).AdvanceTime(2 - 0.1f);
                Assert.Equal(0, completed);
                ((IAnimatable)armature).AdvanceTime(0.2f);
                ((IAnimatable)armature).AdvanceTime(1);
                // After 3.1 s in total the handler has run exactly once, even though 1.1 s more
                // passed after the second play ended, and playback has stopped.
                Assert.Equal(1, completed);
                Assert.False(armature.Animation.IsPlaying);
            }
        }

        [Fact]
        public void LoopsForeverWithoutCompleting()
        {
            using (var game = new Game())
            {
                Armature armature = Build(game);
                bool completed = false;
                armature.Animation.OnComplete = () => completed = true;
                armature.Animation.GotoAndPlay("forever");
                // Fifty steps of 0.1 s make five seconds, which is five full plays of the endless
                // animation.
                for (int i = 0; i < 50; i++)
                    ((IAnimatable)armature).AdvanceTime(0.1f);
                Assert.False(completed);
                Assert.True(armature.Animation.IsPlaying);
            }
        }

        [Fact]
        public void ColorsMultiplyBaseAndGlobalUnlessPaused()
        {
            using (var game = new Game())
            {
                Armature armature = Build(game);
                Armature other = new ArmatureFactory("T/", "T/atlas", "T/texture", false).BuildArmature("T", "TestSkeleton", "T/skeleton");
                // The base color is applied and flushed by a zero-length advance before the other
                // two colors are set. The mesh is only read after such an advance.
                armature.ChangeBaseColor(new Color(1, 1, 0.5f, 1));
                ((IAnimatable)armature).AdvanceTime(0);
                armature.ChangeColor(new Color(0.5f, 1, 1, 1));
                armature.ChangeGlobalColor(new Color(1, 0.5f, 1, 1));
                ((IAnimatable)armature).AdvanceTime(0);
                // The three colors multiply per channel: red is 1 × 0.5 × 1, green is 1 × 1 × 0.5,
                // and blue is 0.5 × 1 × 1.
                Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), MeshColor(armature));
                armature.PauseColorChanging();
                // While color changing is paused, setting white must leave the mesh at the old
                // product.
                armature.ChangeColor(Color.white);
                ((IAnimatable)armature).AdvanceTime(0);
                Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), MeshColor(armature));
                armature.ResumeColorChanging();
                ((IAnimatable)armature).AdvanceTime(0);
                // Once resumed, the white color replaces 0.5 red, giving 1 × 1 × 1 red, 1 × 1 ×
                // 0.5 green and 0.5 × 1 × 1 blue.
                Assert.Equal(new Color(1, 0.5f, 0.5f, 1), MeshColor(armature));
                // A second armature built from the same files must not share the tinted colors, so
                // the tint belongs to each armature's own mesh.
                Assert.DoesNotContain(MeshColor(armature), other.Display.UnityTransform.GetComponentsInChildren<MeshFilter>()[0].sharedMesh.colors);
            }
        }
    }

    public class MeshShapeRules
    {
        static readonly Color Red = new Color(1, 0, 0, 1), Blue = new Color(0, 0, 1, 1), Green = new Color(0, 1, 0, 1);

        /// <summary>
        /// Compares minimum x, minimum y, maximum x and maximum y as one four-number array, using
        /// the 1e-4 tolerance of FloatComparer.
        /// </summary>
        static void AssertBounds(IEnumerable<Vector3> vertices, float minX, float minY, float maxX, float maxY)
        {
            Assert.Equal(new[] { minX, minY, maxX, maxY },
                new[] { vertices.Min(v => v.x), vertices.Min(v => v.y), vertices.Max(v => v.x), vertices.Max(v => v.y) }, new FloatComparer());
        }

        [Fact]
        public void CircleIsAClosedFanOnItsRadius()
        {
            // With radius 2 and 16 segments the mesh has 18 vertices: a center point plus 17 rim
            // points. It has 48 indices, which is 16 triangles of three.
            Mesh circle = MeshUtil.CreateCircleMesh(2, 16);
            Assert.Equal(18, circle.vertices.Length);
            Assert.Equal(48, circle.triangles.Length);
            Assert.Equal(Vector3.zero, circle.vertices[0]);
            Assert.All(circle.vertices.Skip(1), v => Assert.Equal(2, v.magnitude, 4));
            // The last rim point repeats the first point's x, which closes the fan.
            Assert.Equal(circle.vertices[1].x, circle.vertices[17].x, 4);
        }

        [Fact]
        public void RoundedLineCoversItsThicknessAndEnds()
        {
            var meta = new MeshUtil.MetaMesh();
            // A line of thickness 1 from the origin to x 4, with rounded ends and 6 as the last
            // argument. The expected vertex count is written as four plus eight at each of the two
            // ends.
            MeshUtil.AddLine(meta, Vector3.zero, new Vector3(4, 0), 1, Red, true, 6);
            Assert.Equal(4 + 2 * 8, meta.Vertices.Count);
            Assert.All(meta.Colors, c => Assert.Equal(Red, c));
            // Half the thickness, 0.5, extends the bounds past both ends and on both sides of the
            // line.
            AssertBounds(meta.Vertices, -0.5f, -0.5f, 4.5f, 0.5f);
        }

        [Fact]
        public void RoundedRectAndRingStayInTheirShape()
        {
            var meta = new MeshUtil.MetaMesh();
            // Centered at (1, 1) with width 4 and height 2, the rectangle spans x 1 − 2 to 1 + 2
            // and y 1 − 1 to 1 + 1.
            MeshUtil.AddRoundedRect(meta, new Vector3(1, 1), 4, 2, 0.5f, Blue);
            AssertBounds(meta.Vertices, -1, 0, 3, 2);
            Assert.All(meta.Triangles, i => Assert.InRange(i, 0, meta.Vertices.Count - 1));

            var ring = new MeshUtil.MetaMesh();
            MeshUtil.AddRing(ring, 1, 2, Blue, 16);
            // Inner radius 1 and outer radius 2 bound every vertex's distance from the origin,
            // with a margin of 0.001 on each side.
            Assert.All(ring.Vertices, v => Assert.InRange(v.magnitude, 0.999f, 2.001f));
            AssertBounds(ring.Vertices, -2, -2, 2, 2);
            // CreateMeshFrom must paint every vertex with the color it is given, replacing the
            // Blue used when the ring was built.
            Mesh mesh = MeshUtil.CreateMeshFrom(ring, Green);
            Assert.All(mesh.colors, c => Assert.Equal(Green, c));
        }

        /// <summary>
        /// FloatComparer treats floats as equal when they differ by less than 1e-4.
        /// </summary>
        class FloatComparer : IEqualityComparer<float>
        {
            public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-4; }

            /// <summary>
            /// A constant hash keeps near-equal floats from being split apart by their hash codes,
            /// so Equals alone decides.
            /// </summary>
            public int GetHashCode(float value) { return 0; }
        }
    }
}
