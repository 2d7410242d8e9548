namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// ModelElement.
    /// </summary>
    public class ModelElement : IElement, IModelElement
    {
        /// <summary>
        /// The element type and data count are fixed at construction. The node data is set later
        /// through inputData.
        /// </summary>
        private int elementType;
        private int numberOfElementData;
        private int externalElementNumber;
        private int numberOfNodes;
        private int[] nodes;

        /// <summary>Intialize empty.</summary>
        public ModelElement() { }

        /// <summary>
        /// Creates an element object with the specified number of element data and element type.
        /// </summary>
        /// <param name="numberOfElementData">Number of data needed for the chosen element type.</param>
        /// <param name="elementType">The chosen element type.</param>
        public ModelElement(int numberOfElementData, int elementType) { this.numberOfElementData = numberOfElementData; this.elementType = elementType; }
        /// <summary>
        /// Input data for the element.
        /// </summary>
        public void inputData(int externalElementNumber, int numberOfNodes, int[] nodes) { this.nodes = nodes; this.numberOfNodes = numberOfNodes; this.externalElementNumber = externalElementNumber; }

        void IElement.inputData(int externalElementNumber, int numberOfNodes, int[] nodes) { inputData(externalElementNumber, numberOfNodes, nodes); }

        int IModelElement.NumberOfElementData { get { return numberOfElementData; } }
        int IModelElement.ElementTypeNumber { get { return elementType; } }
        int IModelElement.ExternalElementNumber { get { return externalElementNumber; } }
        int IModelElement.NumberOfNodes { get { return numberOfNodes; } }
        /// <summary>
        /// This returns the array that was passed to inputData, not a copy.
        /// </summary>
        int[] IModelElement.Nodes { get { return nodes; } }
    }


    /// <summary>
    /// Shell3Nodes.
    /// </summary>
    public class Shell3Nodes : ModelElement
    {
        /// <summary>
        /// Initializes with the properties: numberOfElementData = 7, elementType = 25.
        /// </summary>
        public Shell3Nodes() : base(7, 25) { }
    }

    /// <summary>
    /// Shell4Nodes.
    /// </summary>
    public class Shell4Nodes : ModelElement
    {
        /// <summary>
        /// Initializes with the properties: numberOfElementData = 8, elementType = 24.
        /// </summary>
        public Shell4Nodes() : base(8, 24) { }
    }
}
