using System;
using System.Windows.Media.Media3D;

namespace MathHelper {

	public class Transformation {

		#region helpers

		public static double DegreesToRadians(double degree) {
			// For example, 90 degrees gives π/2 ≈ 1.5708.
			return Math.PI / 180 * degree;
		}

		#endregion

		#region elementare Rotationsmatrizen

		public static Vector3D RotatePointAroundX(Vector3D vector, double radians) {
			// Vector3D.Multiply treats the vector as a row (v * M), the transposed layout of
			// MultiplyMatrixWithVector.
			return Vector3D.Multiply(vector, RotationMatrixAroundX(radians));
		}

		public static Vector3D RotatePointAroundY(Vector3D vector, double radians) {
			return Vector3D.Multiply(vector, RotationMatrixAroundY(radians));
		}

		public static Vector3D RotatePointAroundZ(Vector3D vector, double radians) {
			return Vector3D.Multiply(vector, RotationMatrixAroundZ(radians));
		}


		public static Matrix3D RotationMatrixAroundX(double radians) {
			// Entries not set keep identity values, because a new Matrix3D starts as identity, so
			// M11 and M44 stay 1.
			return new Matrix3D {
				M22 = Math.Cos(radians),
				M23 = -Math.Sin(radians),

				M32 = Math.Sin(radians),
				M33 = Math.Cos(radians),
			};
		}

		public static Matrix3D RotationMatrixAroundY(double radians) {
			return new Matrix3D {
				M11 = Math.Cos(radians),
				M13 = Math.Sin(radians),

				M31 = -Math.Sin(radians),
				M33 = Math.Cos(radians)
			};
		}

		public static Matrix3D RotationMatrixAroundZ(double radians) {
			return new Matrix3D {
				M11 = Math.Cos(radians),
				M12 = -Math.Sin(radians),

				M21 = Math.Sin(radians),
				M22 = Math.Cos(radians),
			};
		}


		#endregion

		#region kinematische Transformationen zur Orientierung des Elements

		/// <param name="startNode">start node of the element</param>
		/// <param name="endNode"> end node of the elment</param>
		/// <param name="directionCosinesZaxis">direction cosines of a rotated element in global coordinates - this is an orientation vector without coordinates</param>
		public static Matrix3D CreateRotationMatrixFromStartAndEndNodeAndTzornt(Point3D startNode, Point3D endNode, Vector3D directionCosinesZaxis, out Vector3D normalizedXVector, out Vector3D normalizedYVector, out Vector3D normalizedZVector) {
			normalizedXVector = GetLocalXCoordinateVector(startNode, endNode);
			// The orientation vector is only normalized, not made perpendicular to X, so the three
			// axes are orthonormal only if the input is already at right angles to the element.
			normalizedZVector = directionCosinesZaxis;
			normalizedZVector.Normalize();

			normalizedYVector = GivenTheXandTheZAxisWeWantToGetTheYAxisPlease(normalizedXVector, normalizedZVector);

			var transformationMatrix = GetRotationMatrixToGlobalcoordinates(normalizedXVector, normalizedYVector, normalizedZVector);
			return transformationMatrix;
		}



		/// <param name="normalizedZVector">The Z Axis is the orientation vecotr of the beam</param>
		public static Vector3D GivenTheXandTheZAxisWeWantToGetTheYAxisPlease(Vector3D normalizedXVector, Vector3D normalizedZVector) {

			// -(X × Z) equals Z × X. The result is zero, and Normalize gives NaN, when the
			// orientation vector is parallel to the element axis.
			var normalizedYVector = -Vector3D.CrossProduct(normalizedXVector, normalizedZVector);
			normalizedYVector.Normalize();

			return normalizedYVector;
		}



		public static Vector3D GetLocalXCoordinateVector(Point3D startNode, Point3D endNode) {
			
			// Equal start and end nodes give a zero vector, and Normalize then yields NaN
			// components.
			var normalizedXVector = endNode - startNode;
			normalizedXVector.Normalize();
			return normalizedXVector;
		}



		/// <summary>
		/// source: https://en.wikibooks.org/wiki/StructuralAnalysis/Transformations/TransformationMatrix
		/// converts values to global coordinates
		/// if z-Axis of the local vector is the x-Axis of the global one the normal formula does not apply (division through 0)
		/// 
		/// The following formula applies for the values but not as a transformation matrix.
		/// uxg = uxa * xxx + uya * yxx + uzl * zxx
		/// </summary>
		private static Matrix3D GetRotationMatrixToGlobalcoordinates(Vector3D normalizedXVector, Vector3D normalizedYVector, Vector3D normalizedZVector) {
			
			// When the local X axis points downward (negative global Z), every column is negated,
			// so the returned matrix is the negated axis matrix for those elements.
			if(normalizedXVector.Z >= 0) {
				// Columns hold the local X, Y and Z axes in global components, so
				// MultiplyMatrixWithVector on this matrix maps local values to global ones.
				// Offsets are zero because only directions are turned.
				return new Matrix3D {
					M11 = normalizedXVector.X,
					M12 = normalizedYVector.X,
					M13 = normalizedZVector.X,
					M14 = 0,
					M21 = normalizedXVector.Y,
					M22 = normalizedYVector.Y,
					M23 = normalizedZVector.Y,
					M24 = 0,
					M31 = normalizedXVector.Z,
					M32 = normalizedYVector.Z,
					M33 = normalizedZVector.Z,
					M34 = 0,
					OffsetX = 0,
					OffsetY = 0,
					OffsetZ = 0,
					M44 = 0,
				};
			}
			else {
				return new Matrix3D {
					M11 = -normalizedXVector.X,
					M12 = -normalizedYVector.X,
					M13 = -normalizedZVector.X,
					M14 = 0,
					M21 = -normalizedXVector.Y,
					M22 = -normalizedYVector.Y,
					M23 = -normalizedZVector.Y,
					M24 = 0,
					M31 = -normalizedXVector.Z,
					M32 = -normalizedYVector.Z,
					M33 = -normalizedZVector.Z,
					M34 = 0,
					OffsetX = 0,
					OffsetY = 0,
					OffsetZ = 0,
					M44 = 0,
				};

			}
		}

		#endregion

		public static Vector3D MultiplyMatrixWithVector(Matrix3D m, Vector3D v) {

			// Column-vector product using only the upper 3x3, so offsets and the fourth row are
			// ignored.
			var one = m.M11 * v.X + m.M12 * v.Y + m.M13 * v.Z;
			var two = m.M21 * v.X + m.M22 * v.Y + m.M23 * v.Z;
			var three = m.M31 * v.X + m.M32 * v.Y + m.M33 * v.Z;

			return new Vector3D(one, two, three);
		}

	}
	public static class Vector3DExtensions {

		public static Vector3D MultiplyMatrixWithVector(this Vector3D v, Matrix3D m) {
			return Transformation.MultiplyMatrixWithVector(m, v);
		}
	}
}
