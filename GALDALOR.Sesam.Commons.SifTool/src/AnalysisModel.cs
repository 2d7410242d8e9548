/*
 * Collects model nodes and elements, numbers each one internally from 1 in the order it arrives,
 * and passes each one as fixed-layout double records to the SIFTool routines. Every record buffer
 * is a GBase subclass, where rec[0] holds the record length and rec[1..n] hold the data. Two
 * dictionaries map external node and element numbers to internal ones. Nodes must be input before
 * the elements that use them, because element node lists are translated through the node map.
 * Material identifications are applied afterwards as updates keyed by internal element number.
 * WriteFEMFile then selects the superelement, opens the .FEM unit, calls SRES73 and MRES73, and
 * closes the unit.
 */
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Sesam analysis model.
    /// </summary>
    public class AnalysisModel : IBuildInterfaceFileInternal
    {
        /// <summary>
        /// A single instance is reused for every node. Each call overwrites the same rec slots
        /// before storeNode hands both records on.
        /// </summary>
        private class SIFNode : ISIFNode
        {
            private Gnode gnode;
            private Gcoord gcoord;
            internal SIFNode() { gnode = new Gnode(); gcoord = new Gcoord(); }
            /// <summary>
            /// Fills rec[1..4]. rec[0] already holds 5 from Initialize(4).
            /// </summary>
            void ISIFNode.inputData(int externalNodeNumber, int nodeNumber, int numberOfDegreesOfFreedom, int orderOfDegreesOfFreedom)
            {
                gnode.rec[1] = externalNodeNumber; gnode.rec[2] = nodeNumber; gnode.rec[3] = numberOfDegreesOfFreedom; gnode.rec[4] = orderOfDegreesOfFreedom;
            }
            void ISIFNode.inputCoordinates(int nodeNumber, double x, double y, double z)
            {
                gcoord.rec[1] = nodeNumber; gcoord.rec[2] = x; gcoord.rec[3] = y; gcoord.rec[4] = z;
            }
            /// <summary>
            /// The GNODE record is passed on before the GCOORD record for the same node.
            /// </summary>
            void ISIFNode.storeNode()
            {
                gnode.store();
                gcoord.store();
            }
        }

        /// <summary>
        /// Record buffer shared by all card types: card is the record name, and
        /// referenceIdentificators has one slot unless another count is given. rec stays null until
        /// a derived constructor calls Initialize.
        /// </summary>
        private abstract class GBase
        {
            private string card;
            private int numberOfReferenceValues, lengthOfRecord;
            protected int[] referenceIdentificators;
            internal double[] rec;
            protected GBase(string card) { InitializeGBase(card, 1); }
            protected GBase(string card, int numberOfReferenceValues) { InitializeGBase(card, numberOfReferenceValues); }
            private void InitializeGBase(string card, int numberOfReferenceValues) { this.card = card; this.numberOfReferenceValues = numberOfReferenceValues; referenceIdentificators = new int[numberOfReferenceValues]; }
            /// <summary>
            /// Reserves one leading slot for the length. For example, Initialize(4) gives rec of
            /// length 5 with rec[0] = 5 and rec[1..4] = 0.
            /// </summary>
            protected void Initialize(int numberOfData)
            {
                lengthOfRecord = numberOfData + 1;
                rec = new double[lengthOfRecord];
                for (int i = 0; i < lengthOfRecord; i++) rec[i] = 0;
                rec[0] = lengthOfRecord;
            }
            /// <summary>
            /// Sends the whole rec with a data size, a pointer into the record and the reference
            /// identificators to PREM73. The response code is kept in a local that is not read
            /// afterwards.
            /// </summary>
            protected void storeUpdate(int sizeData, int pointerIntoRecord)
            {
                int irespo = 0;
                SIFTool.PREM73(card, ref sizeData, referenceIdentificators, ref numberOfReferenceValues, ref pointerIntoRecord, rec, ref lengthOfRecord, ref irespo);
            }

            /// <summary>
            /// lengthOfRecord is passed both as the number of values and as the array length.
            /// </summary>
            internal void store()
            {
                int irespo = 0;
                SIFTool.PRES73(card, ref lengthOfRecord, rec, ref lengthOfRecord, ref irespo);
            }
        }

        private class Gnode : GBase
        {
            internal Gnode()
                : base("GNODE")
            {
                Initialize(4);
            }
        }

        private class Gcoord : GBase
        {
            internal Gcoord()
                : base("GCOORD")
            {
                Initialize(4);
            }
        }

        /// <summary>
        /// Sesam element.
        /// </summary>
        internal class SIFElement : ISIFElement
        {
            private Gelmnt1 gelmnt1;
            private Gelref1 gelref1;
            /// <summary>
            /// Creates an element with the specified number of element data and element type.
            /// </summary>
            internal SIFElement(int numberOfData, int elementType) { gelmnt1 = new Gelmnt1(numberOfData, elementType); gelref1 = new Gelref1(); }
            void ISIFElement.inputData(int externalElementNumber, int elementNumber) { gelmnt1.data(externalElementNumber, elementNumber); gelref1.data(elementNumber); }
            void ISIFElement.inputNodes(int numberOfNodes, int[] nodes) { gelmnt1.data(numberOfNodes, nodes); }
            void ISIFElement.storeElement() { gelmnt1.store(); gelref1.store(); }
        }

        private class Gelmnt1 : GBase
        {
            /// <summary>
            /// The layout is rec[1] external number, rec[2] internal number, rec[3] element type
            /// and nodes from rec[5], so rec[4] stays 0. For example, Shell4Nodes (8 data) gives
            /// length 9 with nodes in rec[5..8].
            /// </summary>
            internal Gelmnt1(int numberOfData, int elementType) : base("GELMNT1") { Initialize(numberOfData); this.rec[3] = elementType; }
            internal void data(int externalElementNumber, int elementNumber)
            {
                this.rec[1] = externalElementNumber;
                this.rec[2] = elementNumber;
            }
            /// <summary>
            /// Copies the first numberOfNodes entries of nodes into rec[5..4+numberOfNodes].
            /// numberOfData must be at least 4 + numberOfNodes, or the index goes past rec.
            /// </summary>
            internal void data(int numberOfNodes, int[] nodes)
            {
                int j = 0;
                for (int i = 5; i < 5 + numberOfNodes; i++) this.rec[i] = nodes[j++];
            }
        }

        private class Gelref1 : GBase
        {

            /// <summary>
            /// Twelve data slots, of which only rec[1] (the internal element number) is set here.
            /// </summary>
            internal Gelref1() : base("GELREF1") { Initialize(12); }
            internal Gelref1(int numberOfData) : base("GELREF1") { Initialize(numberOfData); }
            internal void data(int elementNumber)
            {
                this.rec[1] = elementNumber;
            }

            /// <summary>
            /// The element number goes in as the reference identification, and rec[0] carries the
            /// material identification in place of the length. storeUpdate then passes a size of 1
            /// and a pointer of 3.
            /// </summary>
            internal void setMaterialIdentification(int elementNumber, int materialIdentification)
            {
                this.referenceIdentificators[0] = elementNumber;
                this.rec[0] = materialIdentification;
                this.storeUpdate(1, 3);
            }
        }

        /// <summary>
        /// Both counters are incremented before use, so the first internal number is 1.
        /// </summary>
        private int internalNodeNumberCounter = 0;
        private int internalElementNumberCounter = 0;
        private int imd;
        /// <summary>
        /// This sets the initial size of the shared internalNodes buffer.
        /// </summary>
        private const int maxNumberOfBasicElementNodes = 4;

        /// <summary>
        /// Passed to CSEL73 and written into the IDENT record.
        /// </summary>
        private int superElementRef = 1;
        /// <summary>
        /// Unit number shared by OPENSQ, SRES73 and CLOSSQ.
        /// </summary>
        private int unitFEM = 13;
        private string prefix;
        private string fileName;
        /// <summary>
        /// An ISIFNode.
        /// </summary>
        private ISIFNode node;
        /// <summary>
        /// Dictionary.Add is used on insert, so a repeated external number throws
        /// ArgumentException.
        /// </summary>
        private Dictionary<int, int> external2internalNodeNumber;
        private Dictionary<int, int> external2internalElementNumber;
        /// <summary>
        /// Grows but never shrinks. Only the first numberOfNodes entries are copied onward, so
        /// stale entries past that count are never read.
        /// </summary>
        private int[] internalNodes;

        internal AnalysisModel(int IMD, string prefix, string fileName)
        {
            imd = IMD;
            this.prefix = prefix; this.fileName = fileName;
            external2internalNodeNumber = new Dictionary<int, int>();
            external2internalElementNumber = new Dictionary<int, int>();
            internalNodes = new int[maxNumberOfBasicElementNodes];
        }

        void IBuildInterfaceFileInternal.InputNode(INode aNode)
        {
            InputNode(aNode);
        }

        /// <summary>
        /// Internal node numbers follow the list order.
        /// </summary>
        void IBuildInterfaceFileInternal.InputAllNodes(List<INode> nodes)
        {
            foreach (INode node in nodes) { InputNode(node); }
        }

        void IBuildInterfaceFileInternal.InputElement(IElement anElement)
        {
            InputElement(anElement);
        }

        void IBuildInterfaceFileInternal.InputAllElements(List<IElement> elements)
        {
            foreach (IElement element in elements) { InputElement(element); }
        }

        /// <summary>
        /// One GELREF1 buffer serves every element in the set. An external number that is not in
        /// the map leaves TryGetValue's default of 0, and that 0 is still passed as the internal
        /// number.
        /// </summary>
        void IBuildInterfaceFileInternal.AssignMaterialIdentification(List<int> elementSet, int materialIdentification)
        {
            Gelref1 gelref = new Gelref1();
            int internalElementNumber;
            foreach (int elementNumber in elementSet)
            {
                internalElementNumber = 0;
                external2internalElementNumber.TryGetValue(elementNumber, out internalElementNumber);
                gelref.setMaterialIdentification(internalElementNumber, materialIdentification);
            }
        }

        /// <summary>
        /// The calls run in a fixed order: select the superelement, open the unit as a new
        /// formatted .FEM file, call SRES73 then MRES73, and close the unit. None of the irespo
        /// values are checked.
        /// </summary>
        void IBuildInterfaceFileInternal.WriteFEMFile()
        {
            int irespo = 0;
            SIFTool.CSEL73(ref superElementRef, ref irespo);
            SIFTool.OPENSQ(ref unitFEM, prefix, fileName, ".FEM", "NEW", "FORMATTED", ref irespo);
            int nrec = 0;
            SIFTool.SRES73(ref imd, "NORSAM", ref unitFEM, "FORMATTED", ref nrec, ref irespo);
            int nrec1 = 0;
            SIFTool.MRES73(ref nrec1, ref irespo);
            SIFTool.CLOSSQ(ref unitFEM, ref irespo);
        }

        /// <summary>
        /// Stores an IDENT record [4, 1, superElementRef, 0], with 4 as its length, then a DATE
        /// text block made of placeholder lines and a null datetime.
        /// </summary>
        internal void SetDummyIdentDate()
        {
            int irespo = 0;
            int lrec = 4;
            double[] rec = new double[lrec];
            int ioption = 1;
            int num = 4;
            rec[0] = num;
            rec[1] = ioption;
            rec[2] = superElementRef;
            rec[3] = 0;
            SIFTool.PRES73("IDENT", ref num, rec, ref lrec, ref irespo);
            int nList = 1;
            int nListIndex;
            int[] listIndex = new int[nList];
            nListIndex = 1;
            listIndex[0] = 1;
            string datetime = null;
            List<string> txt = new List<string>();
            txt.Add("        DATE:     dd-MMM-yyyy         TIME:         hh:mm:ss            ");
            txt.Add("        PROGRAM:  SESAM xxxxxxx       VERSION:      Vn.m-op dd-MMM-yyyy ");
            txt.Add("        COMPUTER: -------------       INSTALLATION:                     ");
            txt.Add("        USER:     -------------       ACCOUNT:                          ");
            SIFTool.PTXT73("DATE", listIndex, ref nListIndex, datetime, txt, ref irespo);
        }

        /// <summary>
        /// InputElement calls these in the order inputData, inputNodes, storeElement.
        /// </summary>
        interface ISIFElement
        {
            void inputData(int externalElementNumber, int elementNumber);

            void inputNodes(int numberOfNodes, int[] nodes);

            void storeElement();
        }
        interface ISIFNode
        {

            void inputData(int externalNodeNumber, int nodeNumber, int numberOfDegreesOfFreedom, int orderOfDegreesOfFreedom);

            void inputCoordinates(int nodeNumber, double x, double y, double z);

            void storeNode();

        }

        /// <summary>
        /// Creates the shared SIFNode on first use. A node that is not an IModelNode fails the
        /// cast. The counter advances while the Add arguments are evaluated, so a duplicate
        /// external number throws after the counter has already moved on.
        /// </summary>
        private void InputNode(INode aNode)
        {
            if (node == null) node = new SIFNode();
            IModelNode myNode = (IModelNode)aNode;
            external2internalNodeNumber.Add(myNode.ExternalNodeNumber, internalNodeNumberCounter += 1);
            node.inputData(myNode.ExternalNodeNumber, internalNodeNumberCounter, 6, 123456);
            node.inputCoordinates(internalNodeNumberCounter, myNode.X, myNode.Y, myNode.Z);
            node.storeNode();
        }

        /// <summary>
        /// Unlike nodes, each element gets a fresh SIFElement. Its node numbers are translated into
        /// the shared buffer before the element is numbered.
        /// </summary>
        private void InputElement(IElement anElement)
        {
            IModelElement myElement = (IModelElement)anElement;
            ISIFElement element = new SIFElement(myElement.NumberOfElementData, myElement.ElementTypeNumber);
            InternalNodes(myElement.NumberOfNodes, myElement.Nodes);
            external2internalElementNumber.Add(myElement.ExternalElementNumber, internalElementNumberCounter += 1);
            element.inputData(myElement.ExternalElementNumber, internalElementNumberCounter);
            element.inputNodes(myElement.NumberOfNodes, internalNodes);
            element.storeElement();
        }

        /// <summary>
        /// A node number that is not yet in the map becomes 0. For example, with 101→1 and 102→2
        /// input, the nodes {101, 102, 999} give buffer entries [1, 2, 0].
        /// </summary>
        private void InternalNodes(int numberOfNodes, int[] nodes)
        {
            if (internalNodes.Length < numberOfNodes) internalNodes = new int[numberOfNodes];
            for (int i = 0; i < numberOfNodes; i++)
            {
                // This fills the shared internalNodes buffer in place; the buffer is grown above
                // when an element has more nodes than it holds.
                external2internalNodeNumber.TryGetValue(nodes[i], out internalNodes[i]);
            }
        }
    }
}
