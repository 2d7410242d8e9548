namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Defines a node in a .SIN file.
    /// </summary>
	public interface IModelNode
	{
        /// <summary>
        /// External/observable node number.
        /// </summary>
		int ExternalNodeNumber { get; }

        /// <summary>
        /// x-coordinate of the node.
        /// </summary>
		double X { get; }

        /// <summary>
        /// y-coordinate of the node.
        /// </summary>
		double Y { get; }

        /// <summary>
        /// z-coordinate of the node.
        /// </summary>
		double Z { get; }
	}
}
