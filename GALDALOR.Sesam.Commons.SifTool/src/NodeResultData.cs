/*
 * Pairs a node's component data with its results so both print together. The parameterless
 * constructor leaves both null, and Print dereferences them whenever a writer is given.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    internal class NodeResultData
    {
        private NodeData nodeData;
        private NodeResult nodeResult;

        internal NodeResultData()
        {
        }
        internal NodeResultData(NodeData nd, NodeResult nr)
        {
            nodeData = nd;
            nodeResult = nr;
        }
        internal NodeData Nodedata
        {
            get { return nodeData; }
        }
        internal NodeResult Noderesult
        {
            get { return nodeResult; }
        }
        internal void Print(System.IO.StreamWriter anSW)
        {
            if (anSW != null)
            {

                // Results are written before the component list.
                nodeResult.PrintResults(anSW);
                anSW.WriteLine(" ");
                anSW.WriteLine("The nodal displacement components that are present:");
                nodeData.Print(anSW);
            }
        }

    }
}
