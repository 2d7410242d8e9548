// Stand-in for the maker's geometry library (GALDALOR.Commons.Geometry.Vector3D): a vector in
// space with the dot and cross products and normalisation.
using System;

namespace GALDALOR.Commons.Geometry
{
    public struct Vector3D
    {
        public Vector3D(double x, double y, double z)
            : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public static double DotProduct(Vector3D a, Vector3D b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        public static Vector3D CrossProduct(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        /// <summary>Scales the vector to length 1 (a zero vector gives NaN components).</summary>
        public void Normalize()
        {
            double length = Math.Sqrt(X * X + Y * Y + Z * Z);
            X /= length;
            Y /= length;
            Z /= length;
        }
    }
}
