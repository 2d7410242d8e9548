// Stand-in for System.Windows.Media.Media3D of WPF's PresentationCore (Vector3D, Point3D,
// Matrix3D): Mono has no WPF, so the tests run the project's vector math on this copy.
// Only the members the project calls.
using System;

namespace System.Windows.Media.Media3D
{
    public struct Vector3D
    {
        public Vector3D(double x, double y, double z) : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        }

        public void Normalize()
        {
            var length = Length;
            X /= length;
            Y /= length;
            Z /= length;
        }

        public static Vector3D CrossProduct(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static double DotProduct(Vector3D a, Vector3D b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        /// <summary>The vector as a row times the matrix; offsets do not move a vector.</summary>
        public static Vector3D Multiply(Vector3D v, Matrix3D m)
        {
            return new Vector3D(v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31,
                                v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32,
                                v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33);
        }

        public static Vector3D operator -(Vector3D v)
        {
            return new Vector3D(-v.X, -v.Y, -v.Z);
        }

        public static Vector3D operator +(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3D operator -(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3D operator *(Vector3D v, double s)
        {
            return new Vector3D(v.X * s, v.Y * s, v.Z * s);
        }
    }

    public struct Point3D
    {
        public Point3D(double x, double y, double z) : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Vector3D operator -(Point3D a, Point3D b)
        {
            return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }
    }

    /// <summary>A 4x4 matrix that starts as identity: the diagonal is kept as its difference from 1.</summary>
    public struct Matrix3D
    {
        private double _d11, _d22, _d33, _d44;

        public double M11 { get { return _d11 + 1; } set { _d11 = value - 1; } }
        public double M12 { get; set; }
        public double M13 { get; set; }
        public double M14 { get; set; }
        public double M21 { get; set; }
        public double M22 { get { return _d22 + 1; } set { _d22 = value - 1; } }
        public double M23 { get; set; }
        public double M24 { get; set; }
        public double M31 { get; set; }
        public double M32 { get; set; }
        public double M33 { get { return _d33 + 1; } set { _d33 = value - 1; } }
        public double M34 { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public double OffsetZ { get; set; }
        public double M44 { get { return _d44 + 1; } set { _d44 = value - 1; } }
    }
}
