/*
 * Stores a 2D affine transform as six floats mapping (x, y) to (A*x + C*y + Tx, B*x + D*y + Ty),
 * and inverts it in place.
 */
namespace Com.Norbenia.Geom
{
    public class Matrix
    {
        public float A { get; set; }
        public float B { get; set; }
        public float C { get; set; }
        public float D { get; set; }
        public float Tx { get; set; }
        public float Ty { get; set; }

        public Matrix(float a, float b, float c, float d, float tx, float ty)
        {
            A = a;
            B = b;
            C = c;
            D = d;
            Tx = tx;
            Ty = ty;
        }

        public void Invert()
        {
            float determinant = A * D - B * C;

            // Locals hold the results because every formula reads the old fields; e.g. A=D=2,
            // B=C=0, Tx=10 gives determinant 4, then A=D=0.5, Tx=-5.
            float a = D / determinant;
            float b = -B / determinant;
            float c = -C / determinant;
            float d = A / determinant;
            float tx = (C * Ty - D * Tx) / determinant;
            float ty = (B * Tx - A * Ty) / determinant;

            A = a;
            B = b;
            C = c;
            D = d;
            Tx = tx;
            Ty = ty;
        }
    }
}
