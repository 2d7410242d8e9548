/*
 * Builds an orthonormal 3x3 rotation from three points and maps points, vectors and three-element
 * arrays between global and local axes. The rows of t are the local axis directions in global
 * components. GlobalToLocal multiplies by t and LocalToGlobal by its transpose, which inverts it
 * because the rows are orthonormal. No translation is applied: points are rotated about the global
 * origin, not shifted to the first point.
 */
using System;
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    internal class LocalCoordinateTransformation
    {
        /// <summary>
        /// Row 0 points from p1 to p2, row 1 is normal to the plane of the three points, and row 2
        /// completes the set as row 0 cross row 1.
        /// </summary>
        private double[,] t;

        /// <summary>
        /// Leaves t unset; the transform methods read t, so they need an instance built from
        /// points.
        /// </summary>
        internal LocalCoordinateTransformation()
        {
        }
        /// <summary>
        /// Uses only the first three points, so the list needs at least three.
        /// </summary>
        internal LocalCoordinateTransformation(List<ComparablePoint> points)
        {
            ComputeTransformation(points[0],points[1],points[2]);
        }
        /// <summary>
        /// Example: p1 (0,0,0), p2 (2,0,0) and p3 (0,1,0) give row 0 = (1,0,0). Row 1 comes from
        /// (p3 − p1) × (p2 − p1) = (0,0,−2), normalised to (0,0,−1), and row 2 = (0,1,0).
        /// </summary>
        private void ComputeTransformation(ComparablePoint p1, ComparablePoint p2, ComparablePoint p3)
        {
            t = new double[3, 3];

            double num1;
            double num2;
            double num3;
            double num4;

            num1 = p2.X - p1.X;
            num2 = p2.Y - p1.Y;
            num3 = p2.Z - p1.Z;
            // If p1 and p2 coincide, num4 is zero and the row becomes NaN; the same happens to row
            // 1 below when the three points are collinear.
            num4 = Math.Sqrt(num1 * num1 + num2 * num2 + num3 * num3);

            t[0, 0] = num1 / num4;
            t[0, 1] = num2 / num4;
            t[0, 2] = num3 / num4;

            // Cross product (p3 − p1) × (p2 − p1); the operand order fixes which side of the plane
            // row 1 faces.
            num1 = (p3.Y - p1.Y) * (p2.Z - p1.Z) - (p3.Z - p1.Z) * (p2.Y - p1.Y);
            num2 = (p3.Z - p1.Z) * (p2.X - p1.X) - (p3.X - p1.X) * (p2.Z - p1.Z);
            num3 = (p3.X - p1.X) * (p2.Y - p1.Y) - (p3.Y - p1.Y) * (p2.X - p1.X);
            num4 = Math.Sqrt(num1 * num1 + num2 * num2 + num3 * num3);

            t[1, 0] = num1 / num4;
            t[1, 1] = num2 / num4;
            t[1, 2] = num3 / num4;

            // Row 0 × row 1 is already unit length because both rows are unit and perpendicular,
            // so no normalising is needed.
            t[2, 0] = t[0, 1] * t[1, 2] - t[0, 2] * t[1, 1];
            t[2, 1] = t[0, 2] * t[1, 0] - t[0, 0] * t[1, 2];
            t[2, 2] = t[0, 0] * t[1, 1] - t[0, 1] * t[1, 0];

        }
        /// <summary>
        /// With the example rows, the global point (0,1,0) maps to local (0,0,1).
        /// </summary>
        internal ComparablePoint GlobalToLocal(ComparablePoint point)
        {
            ComparablePoint LocalPoint;
            LocalPoint = new ComparablePoint(t[0, 0] * point.X
                                 + t[0, 1] * point.Y
                                 + t[0, 2] * point.Z,

                                 t[1, 0] * point.X
                                 + t[1, 1] * point.Y
                                 + t[1, 2] * point.Z,

                                 t[2, 0] * point.X
                                 + t[2, 1] * point.Y
                                 + t[2, 2] * point.Z);
            return LocalPoint;

        }
        /// <summary>
        /// Uses t transposed, so LocalToGlobal(GlobalToLocal(p)) returns p up to rounding.
        /// </summary>
        internal  ComparablePoint LocalToGlobal(ComparablePoint point)
        {
            ComparablePoint globalPoint;
            globalPoint = new ComparablePoint(t[0, 0] * point.X
                                  + t[1, 0] * point.Y
                                  + t[2, 0] * point.Z,

                                  t[0, 1] * point.X
                                  + t[1, 1] * point.Y
                                  + t[2, 1] * point.Z,

                                  t[0, 2] * point.X
                                  + t[1, 2] * point.Y
                                  + t[2, 2] * point.Z);
            return globalPoint;

        }
        internal ComparableVector GlobalToLocal(ComparableVector vector)
        {
            ComparableVector localVector;
            localVector = new ComparableVector(t[0, 0] * vector.X + t[0, 1] * vector.Y + t[0, 2] * vector.Z,
                                      t[1, 0] * vector.X + t[1, 1] * vector.Y + t[1, 2] * vector.Z,
                                      t[2, 0] * vector.X + t[2, 1] * vector.Y + t[2, 2] * vector.Z);
            return localVector;
        }
        internal ComparableVector LocalToGlobal(ComparableVector vector)
        {
            ComparableVector globalVector;
            globalVector = new ComparableVector(t[0, 0] * vector.X + t[1, 0] * vector.Y + t[2, 0] * vector.Z,
                                      t[0, 1] * vector.X + t[1, 1] * vector.Y + t[2, 1] * vector.Z,
                                      t[0, 2] * vector.X + t[1, 2] * vector.Y + t[2, 2] * vector.Z);
            return globalVector;
        }
        /// <summary>
        /// Reads only indices 0 to 2 of the input and always returns a new three-element array.
        /// </summary>
        internal double[] GlobalToLocal(double[] vector)
        {
            double[] localVector = new double[3];
            localVector[0] = t[0, 0] * vector[0] + t[0, 1] * vector[1] + t[0, 2] * vector[2];
            localVector[1] = t[1, 0] * vector[0] + t[1, 1] * vector[1] + t[1, 2] * vector[2];
            localVector[2] = t[2, 0] * vector[0] + t[2, 1] * vector[1] + t[2, 2] * vector[2];
            return localVector;
        }
        internal double[] LocalToGlobal(double[] vector)
        {
            double[] globalVector = new double[3];
            globalVector[0] = t[0, 0] * vector[0] + t[1, 0] * vector[1] + t[2, 0] * vector[2];
            globalVector[1] = t[0, 1] * vector[0] + t[1, 1] * vector[1] + t[2, 1] * vector[2];
            globalVector[2] = t[0, 2] * vector[0] + t[1, 2] * vector[1] + t[2, 2] * vector[2];
            return globalVector;
        }
    }
}
