using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Allows for the inclusion of customized methods to facilitate the construction
    /// of the interface between the ISDS set and a superelement.
    /// </summary>
    public interface IBuildInterfaceFile : IBuildInterfaceFileInternal
    {
        #region Methods

        /// <summary>
        /// Opens an existing SIN database, where OpenNewSINDataBase creates one.
        /// </summary>
        void OpenSINDataBase(string prefix, string fileName);
        void OpenNewSINDataBase(string prefix, string fileName);
        void Close();

        #endregion Methods       
    }

    /// <summary>
    /// Allows for the inclusion of special methods to facilitate the construction
    /// of the interface between the ISDS set and a superelement.
    /// </summary>
    public interface IBuildInterfaceFileInternal
    {
        void InputNode(INode aNode);
        void InputAllNodes(List<INode> nodes);
        void InputElement(IElement anElement);
        void InputAllElements(List<IElement> elements);
        void AssignMaterialIdentification(List<int> elementSet, int materialIdentification);
        /// <summary>
        /// Writes the FEM file after nodes, elements and material assignments have been given.
        /// </summary>
        void WriteFEMFile();
    }
}
