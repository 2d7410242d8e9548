/*
 * Holds one tubular member as GetListOfBeams builds it from matching rows of the input tables;
 * WriteBeams then uses its numbers, material name, pipe section number, Z direction and flooding
 * flag.
 */
using System.Windows.Media.Media3D;

namespace Bladed2GeniEjs
{
    public class Beam
    {
        public int BeamNumber;
        public string MaterialName;
        public int StartNodeNumber;
        public int EndNodeNumber;
        public Point3D StartNode;
        public Point3D EndNode;
        public Vector3D XAxisLocalCoordinates;
        public Vector3D YAxisLocalCoordinates;
        public Vector3D ZAxisLocalCoordinates;
        public Matrix3D RotationMatrixToGlobalCoordinates;
        public double StartThickness;
        public double EndThickness;
        public double StartDiameter;
        public double EndDiameter;
        public double StartMarineGrowth;
        public double EndMarineGrowth;
        public bool IsConical;
        public bool Flooded;
        /// <summary>
        /// One-based position of this member's start diameter and thickness text in the shared list
        /// of distinct pipe sections.
        /// </summary>
        public int PipeSectionNumber;
        public double[] DirectionalCosineZ;
    }
}
