/*
 * A 2D transform of position, skew in radians and scale, with in-place weighted accumulation and
 * interpolation that rotates along the shorter arc plus whole extra turns.
 */
using System;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
    public class DBTransform
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float SkewX { get; set; }
        public float SkewY { get; set; }
        public float ScaleX { get; set; }
        public float ScaleY { get; set; }

        /// <summary>
        /// Scale starts at 1, the identity, while position and skew start at 0.
        /// </summary>
        public DBTransform()
        {
            ScaleX = ScaleY = 1;
        }

        public void AddWeighted(DBTransform transform, float weight)
        {
            X += transform.X * weight;
            Y += transform.Y * weight;
            SkewX += transform.SkewX * weight;
            SkewY += transform.SkewY * weight;
            ScaleX += transform.ScaleX * weight;
            ScaleY += transform.ScaleY * weight;
        }

        public DBTransform TweenTo(DBTransform to, float progress, int tweenRotate)
        {
            float turns = tweenRotate * 2 * (float)Math.PI;

            // Example: SkewX 0 toward 6 with tweenRotate 0 and progress 0.5 gives FormatRadian(6)
            // ≈ -0.283, so the result is ≈ -0.142, turning backward instead of almost a full turn
            // forward.
            return new DBTransform
            {
                X = X + (to.X - X) * progress,
                Y = Y + (to.Y - Y) * progress,
                SkewX = SkewX + (FormatRadian(to.SkewX - SkewX) + turns) * progress,
                SkewY = SkewY + (FormatRadian(to.SkewY - SkewY) + turns) * progress,
                ScaleX = ScaleX + (to.ScaleX - ScaleX) * progress,
                ScaleY = ScaleY + (to.ScaleY - ScaleY) * progress
            };
        }

        /// <summary>
        /// C# % keeps the dividend's sign, so the remainder lies in (-2π, 2π) and one correction
        /// brings it into [-π, π]; for 5 the result is 5 - 2π ≈ -1.283.
        /// </summary>
        public static float FormatRadian(float radian)
        {
            radian %= 2 * (float)Math.PI;
            if (radian > Math.PI)
            {
                radian -= 2 * (float)Math.PI;
            }
            else if (radian < -Math.PI)
            {
                radian += 2 * (float)Math.PI;
            }
            return radian;
        }
    }
}
