namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Defines an element in a .SIN file.
    /// </summary>
	public interface IModelElement
	{
        /// <summary>
        /// Number of datasets used to describe the element
        /// </summary>
		int NumberOfElementData { get; }

        /// <summary>
        /// Element type
        /// </summary>
		int ElementTypeNumber { get; }

        /// <summary>
        /// External/observable element number
        /// </summary>
		int ExternalElementNumber { get; }
	
        /// <summary>
        /// Number of nodes
        /// </summary>
		int NumberOfNodes { get; }

        /// <summary>
        /// Node numbers that define the element
        /// </summary>
        int[] Nodes { get; }
	}
}
