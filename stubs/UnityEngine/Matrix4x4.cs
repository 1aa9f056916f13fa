// Stand-in for Unity's UnityEngine.Matrix4x4: plain headless replacement (row-major, never changed once made).
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        /// <summary>
        /// default(Matrix4x4) leaves this array null, so indexing, multiplying or inverting it
        /// throws a NullReferenceException, whereas Unity's default matrix is all zeros and usable.
        /// </summary>
        readonly float[] _m;

        Matrix4x4(float[] m)
        {
            _m = m;
        }

        /// <summary>
        /// This indexer is private and reads the array row-major; Unity's matching [row, column]
        /// indexer is public.
        /// </summary>
        float this[int row, int col] { get { return _m[row * 4 + col]; } }

        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector3 ax = rotation * new Vector3(scale.x, 0, 0);
            Vector3 ay = rotation * new Vector3(0, scale.y, 0);
            Vector3 az = rotation * new Vector3(0, 0, scale.z);
            return new Matrix4x4(new float[]
            {
                ax.x, ay.x, az.x, position.x,
                ax.y, ay.y, az.y, position.y,
                ax.z, ay.z, az.z, position.z,
                0, 0, 0, 1
            });
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var m = new float[16];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    for (int k = 0; k < 4; k++)
                        m[r * 4 + c] += a[r, k] * b[k, c];
            return new Matrix4x4(m);
        }

        // Every matrix made here is affine (bottom row 0 0 0 1, or all zero), so no division by w.
        public Vector3 MultiplyPoint(Vector3 p)
        {
            return new Vector3(
                this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3],
                this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3],
                this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3]);
        }

        // Gauss-Jordan elimination; a singular matrix gives the zero matrix as Unity does.
        public Matrix4x4 inverse
        {
            get
            {
                var a = new float[4, 8];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++)
                        a[r, c] = this[r, c];
                    a[r, 4 + r] = 1;
                }
                for (int c = 0; c < 4; c++)
                {
                    int pivot = c;
                    for (int r = c + 1; r < 4; r++)
                        if (Math.Abs(a[r, c]) > Math.Abs(a[pivot, c]))
                            pivot = r;
                    if (Math.Abs(a[pivot, c]) < 1e-12f)
                        return new Matrix4x4(new float[16]);
                    for (int k = 0; k < 8; k++)
                    {
                        float t = a[c, k];
                        a[c, k] = a[pivot, k];
                        a[pivot, k] = t;
                    }
                    float d = a[c, c];
                    for (int k = 0; k < 8; k++)
                        a[c, k] /= d;
                    for (int r = 0; r < 4; r++)
                    {
                        if (r == c)
                            continue;
                        float f = a[r, c];
                        for (int k = 0; k < 8; k++)
                            a[r, k] -= f * a[c, k];
                    }
                }
                var m = new float[16];
                for (int r = 0; r < 4; r++)
                    for (int c = 0; c < 4; c++)
                        m[r * 4 + c] = a[r, 4 + c];
                return new Matrix4x4(m);
            }
        }
    }
}
