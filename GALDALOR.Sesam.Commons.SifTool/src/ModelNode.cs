namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// This class is describing a node at the prestation model
    /// This node contains a node reference and its three global coordinates
    /// </summary>
    public class ModelNode: INode, IModelNode
    {
        private int externalNodeNumber;
        private double x;
        private double y;
        private double z;
                        
        void INode.inputData(int externalNodeNumber, double x, double y, double z)
        {
            this.externalNodeNumber = externalNodeNumber;
            this.x = x;
            this.y = y;
            this.z = z;
        }
        int IModelNode.ExternalNodeNumber
        {
            get { return externalNodeNumber; }
        }
        double IModelNode.X
        {
            get { return x; }
        }
        double IModelNode.Y
        {
            get { return y; }
        }
        double IModelNode.Z
        {
            get { return z; }
        }

    }
}
