using System;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Comparable vector type for sorting purpose.
    /// </summary>
    public class ComparableVector : IComparable<ComparableVector>
    {

        /// <summary>
        /// The length is cached at construction. Normalize is the only method that updates it
        /// afterwards.
        /// </summary>
        private double length;
        private ComparablePoint point;

        /// <summary>
        /// Constructor. Takes x,y,z values as arguments.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public ComparableVector(double x, double y, double z) { point = new ComparablePoint(x, y, z); length = getLength(); }

        /// <summary>
        /// Constructor. Takes two points in 3D space as arguments.
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        public ComparableVector(ComparablePoint p1, ComparablePoint p2) { point = new ComparablePoint(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z); length = getLength(); }

        /// <summary>Length.</summary>
        public double Length { get { return length; } }
        /// <summary>Point.</summary>
        public ComparablePoint P { get { return point; } }
        /// <summary>X coordinate.</summary>
        public double X { get { return point.X; } }
        /// <summary>Y coordinate.</summary>
        public double Y { get { return point.Y; } }
        /// <summary>Z coordinate.</summary>
        public double Z { get { return point.Z; } }

        /// <summary>
        /// Addition operator.
        /// </summary>
        /// <param name="uVector"></param>
        /// <param name="vVector"></param>
        /// <returns></returns>
        public static ComparableVector operator +(ComparableVector uVector, ComparableVector vVector)
        {
            return new ComparableVector(uVector.point.X + vVector.point.X, uVector.point.Y + vVector.point.Y, uVector.point.Z + vVector.point.Z);
        }

        /// <summary>
        /// Greater than operator.
        /// </summary>
        /// <param name="uVector"></param>
        /// <param name="vVector"></param>
        /// <returns>True if Length of uVector is greater than that of vVector.</returns>
        public static bool operator >(ComparableVector uVector, ComparableVector vVector)
        {
            // Vectors are ordered only by cached length, so vectors of equal length compare as
            // equal whatever their direction.
            if ((uVector.Length > vVector.Length)) return true;
            return false;
        }

        /// <summary>
        /// Less than operator.
        /// </summary>
        /// <param name="uVector"></param>
        /// <param name="vVector"></param>
        /// <returns>True if Length of uVector is smaller than that of vVector.</returns>
        public static bool operator <(ComparableVector uVector, ComparableVector vVector)
        {
            if ((uVector.Length < vVector.Length)) return true;
            return false;
        }

        /// <summary>
        /// Subtraction operator.
        /// </summary>
        /// <param name="uVector"></param>
        /// <param name="vVector"></param>
        /// <returns></returns>
        public static ComparableVector operator -(ComparableVector uVector, ComparableVector vVector)
        {
            return new ComparableVector(uVector.point.X - vVector.point.X, uVector.point.Y - vVector.point.Y, uVector.point.Z - vVector.point.Z);
        }

        /// <summary>
        /// Addition method.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public ComparableVector Add(ComparableVector vector)
        {
            return this + vector;
        }

        /// <summary>
        /// Comparison method.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns>True if this is smaller than vector.</returns>
        public bool Compare(ComparableVector vector)
        {
            // This returns true only when this vector is strictly shorter than the other.
            return this < vector;
        }

        /// <summary>
        /// Cross product.
        /// </summary>
        /// <param name="vVector"></param>
        /// <returns>this x vVector</returns>
        public ComparableVector Cross(ComparableVector vVector)
        {
            // This uses the standard right-handed cross product. For example, (1,0,0) x (0,1,0) =
            // (0,0,1).
            return new ComparableVector(point.Y * vVector.Z - point.Z * vVector.Y, point.Z * vVector.X - point.X * vVector.Z, point.X * vVector.Y - point.Y * vVector.X);
        }

        /// <summary>
        /// Euclidean distance between two points in three dimensions.
        /// </summary>
        /// <param name="vVector"></param>
        /// <returns>Distance</returns>
        public double DiffLength(ComparableVector vVector)
        {
            // This treats both vectors as points and returns the distance between their tips.
            return point.DistanceToPoint(vVector.point);
        }

        /// <summary>
        /// Dot product.
        /// </summary>
        /// <param name="vVector"></param>
        /// <returns>this.vVector</returns>
        public double Dot(ComparableVector vVector)
        {
            return vVector.point.X * point.X + vVector.point.Y * point.Y + vVector.point.Z * point.Z;
        }

        /// <summary>
        /// Normalizes this vector, i.e. its length becomes 1.
        /// </summary>
        public void Normalize()
        {
            // A zero-length vector divides by zero here, so its components become NaN while the
            // length is still set to 1.
            this.point.X /= this.length;
            this.point.Y /= this.length;
            this.point.Z /= this.length;
            // The length is set to 1 directly rather than recomputed, so it can differ slightly
            // from the true length of the scaled components.
            this.length = 1;
        }

        /// <summary>
        /// Subtraction method.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public ComparableVector Subtract(ComparableVector vector)
        {
            return this - vector;
        }

        int IComparable<ComparableVector>.CompareTo(ComparableVector other)
        {
            int iresult = 0;

            // This orders by length alone, in the same way as the < and > operators.
            if (this.Length < other.Length)
            {
                iresult = -1;
            }
            else if (this.Length > other.Length)
            {
                iresult = 1;
            }

            return iresult;
        }

        private double getLength() { return Math.Sqrt(point.X * point.X + point.Y * point.Y + point.Z * point.Z); }
    }
}
