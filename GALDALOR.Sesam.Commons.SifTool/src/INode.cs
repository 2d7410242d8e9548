using GALDALOR.Sesam.Commons.SifTool;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Interface required to define a node given to the EXE0TDynamicDataBase when creating the
    /// interface between the ISDA set and a superelement.
    /// </summary>
    public interface INode
    {
        /// <summary>
        /// Defines a node in terms of its external number and cartesian coordinates.
        /// </summary>
        void inputData(int externalNodeNumber, double x, double y, double z);
    }
}
