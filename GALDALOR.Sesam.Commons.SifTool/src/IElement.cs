using GALDALOR.Sesam.Commons.SifTool;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Interface required to define an element given to the EXE0TDynamicDataBase when creating the
    /// interface between the ISDA set and a superelement.
    /// </summary>
    public interface IElement
    {
        /// <summary>
        /// Defines an element in terms of its external number and associated nodes.
        /// </summary>
        void inputData(int externalElementNumber, int numberOfNodes, int[] nodes);
    }	
}
