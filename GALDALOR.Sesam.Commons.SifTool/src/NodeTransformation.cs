/*
 * Applies a 3×3 matrix, stored column by column in t[0..8], to turn a local vector into global
 * coordinates. Example: local (1,0,0) gives (t[0],t[1],t[2]).
 */
namespace GALDALOR.Sesam.Commons.SifTool {
    internal class NodeTransformation {
        private double[] t;

        internal NodeTransformation(double[] t) {
            this.t=t;
        }

        internal ComparableVector LocalToGlobal(ComparableVector vVector) {
            return new ComparableVector(
                t[0]*vVector.X + t[3]*vVector.Y + t[6]*vVector.Z,
                t[1]*vVector.X + t[4]*vVector.Y + t[7]*vVector.Z,
                t[2]*vVector.X + t[5]*vVector.Y + t[8]*vVector.Z);
        }
    }

}
