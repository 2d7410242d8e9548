/*
 * Groups a node's kinematic component definition with optional displacement and rotation
 * transformations and forwards vector conversions to them. The two Has… flags are fixed in the
 * constructor by whether each transformation was non-null.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    internal class NodeData
    {
        private BasicComponents kinematicComponentDefinition;
        private NodeTransformation transformationDisplacement;
        private bool isTransformationDisplacementPresent;
        private NodeTransformation transformationRotation;
        private bool isTransformationotationPresent;

        internal NodeData(BasicComponents bc, NodeTransformation tD, NodeTransformation tR)
        {
                kinematicComponentDefinition = bc;
                transformationDisplacement = tD;
                transformationRotation = tR;
                // LocalToGlobalDisplacement and LocalToGlobalRotation use the transformations
                // without checks, so callers test these flags first.
                if (transformationDisplacement != null)
                {
                    isTransformationDisplacementPresent = true;
                }
                if (transformationRotation != null)
                {
                    isTransformationotationPresent = true;
                }
        }
        /// <summary>
        /// Writes nothing when anSW is null.
        /// </summary>
        internal void Print(System.IO.StreamWriter anSW)
        {
            if (anSW != null)
            {
                kinematicComponentDefinition.PrintNames(anSW);
            }
        }
        /// <summary>
        /// Throws NullReferenceException if no displacement transformation was given; the same
        /// holds for rotation below.
        /// </summary>
        internal ComparableVector LocalToGlobalDisplacement(ComparableVector vVector)
        {
            return transformationDisplacement.LocalToGlobal(vVector);
        }
        internal ComparableVector LocalToGlobalRotation(ComparableVector vVector)
        {
            return transformationRotation.LocalToGlobal(vVector);
        }
        internal bool HasNodeDisplacementTransformation
        {
            get { return isTransformationDisplacementPresent; }
        }
        internal bool HasNodeRotationTransformation
        {
            get { return isTransformationotationPresent; }
        }
    }
}
