using System;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// comparablePoint is a Comparable point for use as coordinate key.
    /// </summary>
    public struct ComparablePoint : IComparable<ComparablePoint>
    {
        private double x;
        private double y;
        private double z;

        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="x">x.</param>
        /// <param name="y">y.</param>
        /// <param name="z">z.</param>
        public ComparablePoint(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }

        /// <summary>x.</summary>
        public double X { get { return x; } set { x = value; } }
        /// <summary>y</summary>
        public double Y { get { return y; } set { y = value; } }
        /// <summary>z.</summary>
        public double Z { get { return z; } set { z = value; } }

        /// <summary>
        /// Addition operator.
        /// </summary>
        /// <param name="p1">First ComparablePoint.</param>
        /// <param name="p2">Second ComparablePoint.</param>
        /// <returns>p1 + p2.</returns>
        public static ComparablePoint operator +(ComparablePoint p1, ComparablePoint p2)
        {
            return new ComparablePoint(p1.X + p2.X, p1.Y + p2.Y, p1.Z + p2.Z);
        }

        /// <summary>
        /// Greater than or equal operator.
        /// </summary>
        /// <param name="p1">First ComparablePoint.</param>
        /// <param name="p2">Second ComparablePoint.</param>
        /// <returns>True if p1 is greater than or equal to p2.</returns>
        public static bool operator >=(ComparablePoint p1, ComparablePoint p2)
        {
            // This compares component-wise, so it is true only when all three components are
            // greater or equal. Two points can fail both >= and <=, for example (1,0,0) and
            // (0,1,0).
            if (p1.X >= p2.X && p1.Y >= p2.Y && p1.Z >= p2.Z) return true;
            return false;
        }

        /// <summary>
        /// Less than or equal operator.
        /// </summary>
        /// <param name="p1">First ComparablePoint.</param>
        /// <param name="p2">Second ComparablePoint.</param>
        /// <returns>True if p1 less than or equal to p2.</returns>
        public static bool operator <=(ComparablePoint p1, ComparablePoint p2)
        {
            if (p1.X <= p2.X && p1.Y <= p2.Y && p1.Z <= p2.Z) return true;
            return false;
        }

        /// <summary>
        /// Subtraction operator.
        /// </summary>
        /// <param name="p1">First ComparablePoint.</param>
        /// <param name="p2">Second ComparablePoint.</param>
        /// <returns>p1 - p2.</returns>
        public static ComparablePoint operator -(ComparablePoint p1, ComparablePoint p2)
        {
            return new ComparablePoint(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
        }

        /// <summary>
        /// Calculates distance between this point and another.
        /// </summary>
        /// <param name="point">Other point.</param>
        /// <returns>Distance between the two points.</returns>
        public double DistanceToPoint(ComparablePoint point)
        {
            return Math.Sqrt((X - point.X) * (X - point.X) +
                             (Y - point.Y) * (Y - point.Y) +
                             (Z - point.Z) * (Z - point.Z));
        }

        int IComparable<ComparablePoint>.CompareTo(ComparablePoint other)
        {
            int iresult = 0;

            // This uses exact double equality, so coordinates that differ only by rounding give
            // separate keys.
            if (this.X == other.X && this.Y == other.Y)
            {
                // Z decides only when both X and Y match exactly.
                if (this.Z > other.Z)
                {
                    iresult = 1;
                }
                else if (this.Z < other.Z)
                {
                    iresult = -1;
                }
            }
            else if (this.X == other.X)
            {
                if (this.Y > other.Y)
                {
                    iresult = 1;
                }
                else if (this.Y < other.Y)
                {
                    iresult = -1;
                }
            }
            else if (this.X > other.X)
            {
                iresult = 1;
            }
            else if (this.X < other.X)
            {
                iresult = -1;
            }

            // This orders lexicographically by X, then Y, then Z. If a component is NaN, the
            // result can be 0 even when the points differ.
            return iresult;
        }
    }
}
