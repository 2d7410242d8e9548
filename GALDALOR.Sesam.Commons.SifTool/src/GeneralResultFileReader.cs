using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALDALOR.Commons.Geometry;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// General result file reading class
    /// </summary>
    public class GeneralResultFileReader : IGeneralResultFileReader, IDisposable
    {
        /// <summary>
        /// SIFTool
        /// </summary>
        private IBasicSIFTool _basicSifTool;

        /// <summary>
        /// The current super element
        /// </summary>
        private SuperElementData _currentSuperElement = null;

        /// <summary>
        /// The original current directory
        /// </summary>
        private string _mOriginalCurrentDirectory;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralResultFileReader"/> class.
        /// </summary>
        /// <param name="sinFullPathAndFileName">Full path and filename of the .SIN file</param>
        public GeneralResultFileReader(string sinFullPathAndFileName)
        {
            // Messages are written to the system temp folder when no message path is given.
            string messageFilePath = Path.GetTempPath();
            this.InitializeResultFileReader(sinFullPathAndFileName, messageFilePath);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralResultFileReader"/> class.
        /// </summary>
        /// <param name="sinFullPathAndFileName">Full path and filename of the .SIN file</param>
        /// <param name="messageFilePath">The message file path.</param>
        public GeneralResultFileReader(string sinFullPathAndFileName, string messageFilePath)
        {
            this.InitializeResultFileReader(sinFullPathAndFileName, messageFilePath);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="sinFullPathAndFileName">Full path and file name of the result file to read.</param>
        /// <param name="messageFilePath">The message file path.</param>
        /// <exception cref="System.IO.FileNotFoundException"></exception>
        private void InitializeResultFileReader(string sinFullPathAndFileName, string messageFilePath)
        {
            // The current directory is captured before anything else so Dispose and the finalizer
            // can restore it, even when the file is not found.
            this._mOriginalCurrentDirectory = Directory.GetCurrentDirectory();

            if (File.Exists(sinFullPathAndFileName))
            {
                // The working directory is switched to the message folder while the file is open,
                // and stays so until Dispose or finalization.
                Directory.SetCurrentDirectory(messageFilePath);
                try
                {
                    this._basicSifTool = new BasicSIFTool();
                    // Close is called on the new tool before Open, so a fresh instance always starts
                    // from a closed state.
                    this._basicSifTool.Close();
                    this._basicSifTool.Open("", sinFullPathAndFileName, ".SIN", "READ");
                    // The first entry of the sorted contents, which is the lowest super element
                    // number, becomes the current super element. An empty file makes First throw.
                    var superElement = this._basicSifTool.Contents().First();
                    this._currentSuperElement = superElement.Value;
                    int superElementReference = this._currentSuperElement.SuperElementReference;
                    // The selected super element reference is passed on to csel73 so later calls of
                    // SIFTool act on it.
                    SIFToolLowerCase.csel73(ref superElementReference);
                }
                catch
                {
                    Directory.SetCurrentDirectory(this._mOriginalCurrentDirectory);
                    throw;
                }
            }
            else
            {
                // The tool is left null so every public member that checks it refuses to work on
                // this instance.
                this._basicSifTool = null;
                throw new FileNotFoundException("Error: The specified .SIN file is not found");
            }
        }

        #region Public members

        /// <summary>
        /// Gets the current super element.
        /// </summary>
        /// <returns>a data object containing the id and name of the current super element</returns>
        /// <exception cref="System.Exception">a System exception</exception>
        public SuperElementData GetCurrentSuperElement()
        {
            if (this._basicSifTool == null)
            {
                throw new Exception("Error: The .SIN file is not correctly opened");
            }

            return this._currentSuperElement;
        }

        /// <summary>
        /// Sets the current super element.
        /// </summary>
        /// <param name="superElement">a data object containing the id and name of the current super element</param>
        public void SetCurrentSuperElement(SuperElementData superElement)
        {
            // No open check is made here, and a null argument throws when its reference is read.
            this._currentSuperElement = superElement;
            int superElementReference = this._currentSuperElement.SuperElementReference;
            // The reference is passed on to csel73 in the same way as at opening, keeping SIFTool
            // in step with the stored super element.
            SIFToolLowerCase.csel73(ref superElementReference);
        }

        /// <summary>
        /// Gets all super elements.
        /// </summary>
        /// <returns>a SortedDictionary with all super element numbers and the respective names from the .SIN file</returns>
        /// <exception cref="System.Exception">a System exception</exception>
        public SortedDictionary<int, SuperElementData> GetAllSuperElements()
        {
            if (this._basicSifTool == null)
            {
                throw new Exception("Error: The .SIN file is not correctly opened");
            }

            return this._basicSifTool.Contents();
        }

        /// <summary>
        /// Gets all set names.
        /// </summary>
        /// <returns>a Dictionary with internal set id's as keys and the respective name as value</returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.IO.IOException"></exception>
        public Dictionary<int, string> GetSetNames()
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            var dictSetNames = new Dictionary<int, string>();
            try
            {
                int count = 0;
                int extName = 0;
                // The count is queried first so the id and name arrays can be sized before the
                // names are read.
                SIFTool.GetSetCount(ref count, ref extName);
                var finterId = new int[count];
                string[] entityNames;
                SIFTool.GetSetNames(count, ref finterId, out entityNames, extName);
                for (int i = 0; i < count; i++)
                {
                    // A repeated set id from the file makes Add throw, which is then reported as
                    // an IOException.
                    dictSetNames.Add(finterId[i], entityNames[i]);
                }
            }
            catch (Exception e)
            {
                // Every failure is wrapped in an IOException with the inner message appended to
                // the text.
                throw new IOException("Error: Could not read names of ElementSets, " + e.Message);
            }

            return dictSetNames;
        }

        /// <summary>
        /// Gets the set elements for the element set.
        /// </summary>
        /// <param name="setId">the id of the element set</param>
        /// <returns>a List of internal element ids</returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.IO.IOException"></exception>
        public List<int> GetSetElements(int setId)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            var setElements = new List<int>();
            try
            {
                int count = 0;
                // The set size is read first so the id array has exactly the number of elements
                // that GetSetElements fills.
                SIFTool.GetSetSize(ref setId, ref count);

                var finterIds = new int[count];
                SIFTool.GetSetElements(true, ref setId, ref count, ref finterIds);
                // The loop runs over the array bounds as returned, so it follows the array even if
                // the call changes its length.
                for (int i = finterIds.GetLowerBound(0); i <= finterIds.GetUpperBound(0); i++)
                {
                    setElements.Add(finterIds[i]);
                }
            }
            catch (Exception e)
            {
                throw new IOException("Error: Could not read element ids in ElementSet " + setId + ", " + e.Message);
            }

            return setElements;
        }

        /// <summary>
        /// Gets the set boundary.
        /// </summary>
        /// <param name="setId">id of element set</param>
        /// <param name="minX">The minimum X.</param>
        /// <param name="minY">The minimum Y.</param>
        /// <param name="minZ">The minimum Z.</param>
        /// <param name="maxX">The maximum X.</param>
        /// <param name="maxY">The maximum Y.</param>
        /// <param name="maxZ">The maximum Z.</param>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.IO.IOException"></exception>
        public void GetSetBoundary(int setId, out double minX, out double minY, out double minZ, out double maxX, out double maxY, out double maxZ)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            // Out values start at zero so they are defined before being passed by reference.
            minX = 0;
            minY = 0;
            minZ = 0;
            maxX = 0;
            maxY = 0;
            maxZ = 0;
            try
            {
                SIFTool.GetSetBoundary(ref setId, ref minX, ref minY, ref minZ, ref maxX, ref maxY, ref maxZ);
            }
            catch (Exception e)
            {
                throw new IOException("Error: Could not read the coordinate extend of ElementSet " + setId + ", " + e.Message);
            }
        }

        /// <summary>
        /// Gets the result case names.
        /// </summary>
        /// <returns>a Dictionary with result case id's as keys and the respective name as value</returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.IO.IOException"></exception>
        public Dictionary<int, string> GetResultCaseNames()
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            var dictResultCaseNames = new Dictionary<int, string>();
            try
            {
                int nocases = 0;
                int ndefdat = 0;
                int nexndat = 0;
                // Only the case count and the two sizes passed to the name query are used; the
                // third value is not used.
                SIFTool.GetResultCaseCount(ref nocases, ref ndefdat, ref nexndat);
                var caseNames = new string[nocases];
                SIFTool.GetResultCaseNames(nocases, ref caseNames, ndefdat);
                for (int i = 0; i < nocases; i++)
                {
                    // Result case keys are 1-based positions: the first name read gets key 1, the
                    // tenth gets key 10.
                    dictResultCaseNames.Add(i + 1, caseNames[i]);
                }
            }
            catch (Exception e)
            {
                throw new IOException("Error: Could not read names of Result case names, " + e.Message);
            }

            return dictResultCaseNames;
        }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <param name="internalElementId">Internal element id</param>
        /// <returns>the element type (int)</returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.IO.IOException"></exception>
        public int GetElementType(int internalElementId)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            int elementType = 0;
            try
            {
                int elgrp = 0;
                // The fourth value returned here is not used; only the element type is kept.
                SIFTool.GetElementSize(false, ref internalElementId, ref elementType, ref elgrp);
            }
            catch (Exception e)
            {
                throw new IOException("Error: Could not read element type, " + e.Message);
            }

            return elementType;
        }

        /// <summary>
        /// Gets the element nodes.
        /// </summary>
        /// <param name="internalElementId">Internal element id</param>
        /// <returns>a List of ModelNodes</returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.IO.IOException"></exception>
        public List<ModelNode> GetElementNodes(int internalElementId)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            var elementNodes = new List<ModelNode>();
            try
            {
                int numNodes = 0;
                int elementType = 0;
                // The same size call gives the node count, and coordinates are sized at three per
                // node, so 4 nodes need 12 values.
                SIFTool.GetElementSize(false, ref internalElementId, ref elementType, ref numNodes);
                var coordinates = new double[numNodes * 3];
                SIFTool.GetElementCoord(false, ref internalElementId, ref numNodes, ref coordinates);
                for (int i = 0; i < numNodes; i++)
                {
                    INode newNode = new ModelNode();
                    // Coordinates come packed as x, y, z per node; node i starts at index 3*i, so
                    // node 2 is read from indices 6, 7 and 8. The first argument given to each
                    // node is 0.
                    newNode.inputData(0, coordinates[i * 3], coordinates[i * 3 + 1], coordinates[i * 3 + 2]);
                    elementNodes.Add((ModelNode)newNode);
                }
            }
            catch (Exception e)
            {
                throw new IOException("Error: Could not read element nodes for element: " + internalElementId + ", " + e.Message);
            }

            return elementNodes;
        }

        /// <summary>
        /// Gets the external element id.
        /// </summary>
        /// <param name="internalElementId">Internal element id.</param>
        /// <returns>external from internal element number</returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.IO.IOException"></exception>
        public int GetExternalFromInternalElementId(int internalElementId)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            try
            {
                var externalElementId = SIFTool.GetExternFromInternElId(internalElementId);
                return externalElementId;
            }
            catch (Exception e)
            {
                throw new IOException("Error: Could not get external element id for given internal id, " + e.Message);
            }
        }

        /// <summary>
        /// Gets the internal element id.
        /// </summary>
        /// <param name="externalElementId">The external element id.</param>
        /// <returns>internal from external element number</returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.IO.IOException"></exception>
        public int GetInternalFromExternalElementId(int externalElementId)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            try
            {
                var internalElementId = SIFTool.GetInternFromExternElId(externalElementId);
                return internalElementId;
            }
            catch (Exception e)
            {
                throw new IOException("Error: Could not get internal element id for given external id, " + e.Message);
            }
        }

        /// <summary>
        /// Gets the element material.
        /// </summary>
        /// <param name="internalElementId">Internal element id.</param>
        /// <param name="thickness">The thickness.</param>
        /// <param name="yield">The yield.</param>
        /// <param name="elasticyEModule">The elasticy E module.</param>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.IO.IOException"></exception>
        public void GetElementMaterial(int internalElementId, out double thickness, out double yield, out double elasticyEModule)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            thickness = 0.0;
            yield = 0.0;
            elasticyEModule = 0.0;

            try
            {
                SIFTool.GetElementMaterial(false, ref internalElementId, ref thickness, ref yield, ref elasticyEModule);
            }
            catch (Exception e)
            {
                throw new IOException("Error: Could not read material data for given element: " + internalElementId + ", " + e.Message);
            }
        }

        /// <summary>
        /// Gets the element center stress.
        /// </summary>
        /// <param name="internalElementId">Internal element id.</param>
        /// <param name="loadId">The load id.</param>
        /// <param name="sigmaX">The sigma x.</param>
        /// <param name="sigmaY">The sigma y.</param>
        /// <param name="tau">The tau.</param>
        /// <param name="vonMises">The von mises.</param>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.IO.IOException"></exception>
        public void GetElementCenterStress(int internalElementId, int loadId, out double sigmaX, out double sigmaY, out double tau, out double vonMises)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            // Out values start at zero so they are defined before being passed by reference to the
            // stress query.
            sigmaX = 0.0;
            sigmaY = 0.0;
            tau = 0.0;
            vonMises = 0.0;

            try
            {
                SIFTool.GetElementCenterStress(false, ref internalElementId, ref loadId, ref sigmaX, ref sigmaY, ref tau, ref vonMises);
            }
            catch (Exception e)
            {
                // The message text names material data although the failing call reads stress.
                throw new IOException("Error: Could not read material data for given element: " + internalElementId + ", " + e.Message);
            }
        }

        /// <summary>
        /// Gets the element surface pressure.
        /// </summary>
        /// <param name="internalElementId">The internal element id.</param>
        /// <param name="loadCaseId">The load case id.</param>
        /// <returns>pressure from BEUSLO card in SIN-file</returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.Exception">This surface load type is not yet implemented</exception>
        public double GetElementSurfacePressure(int internalElementId, int loadCaseId)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            var surfLoads = new List<BeUsLo>();
            int superElementReference = this._currentSuperElement.SuperElementReference;
            // Only cards of the current super element are read, so SetCurrentSuperElement must be
            // called first when another one is wanted.
            var results = this._basicSifTool.CardResult("BEUSLO", superElementReference);
            foreach (var result in results)
            {
                // Each card is wrapped and filtered on both element and local load case; only
                // matching cards take part in the sum.
                var tempResult = new BeUsLo(result);
                if (tempResult.InternalElementNumber == internalElementId)
                {
                    if (tempResult.LocalLoadCase == loadCaseId)
                    {
                        surfLoads.Add(tempResult);
                    }
                }
            }

            // Several matching cards are summed, so the result is the net pressure over all of
            // them; with no match it stays 0.0.
            double pressure = 0.0;
            foreach (var surfLoad in surfLoads)
            {
                // Load type 1 needs at least one part, or the mean would divide by zero; type 2
                // needs three parts for the x, y and z components.
                if (surfLoad.LoadType == 1 && surfLoad.NumberOfLoadParts > 0)
                {
                    // distributed load
                    int numDof = surfLoad.NumberOfLoadParts;
                    double local = 0.0;
                    for (int dof = 1; dof <= numDof; dof++)
                    {
                        local += surfLoad.RealLoadPart(dof);
                    }

                    // Side 3 reverses the sign, so loads on that side reduce the summed pressure
                    // while every other side value adds to it.
                    if (surfLoad.Side == 3)
                    {
                        // The distributed pressure is the mean of all load parts. For parts 10, 20
                        // and 30 on side 3 the contribution is -20.
                        pressure -= local / numDof;
                    }
                    else
                    {
                        pressure += local / numDof;
                    }
                }
                else if (surfLoad.LoadType == 2 && surfLoad.NumberOfLoadParts > 2)
                {
                    // component pressure load
                    double xPart = surfLoad.RealLoadPart(1);
                    double yPart = surfLoad.RealLoadPart(2);
                    double zPart = surfLoad.RealLoadPart(3);
                    double normalPressure = this.ConvertComponentLoadToNormalPressure(internalElementId, xPart, yPart, zPart);
                    if (surfLoad.Side == 3)
                    {
                        pressure -= normalPressure;
                    }
                    else
                    {
                        pressure += normalPressure;
                    }
                }
                else
                {
                    // Any other load type or part count stops the whole lookup, so one unsupported
                    // card on the element and load case fails the call.
                    throw new Exception("This surface load type is not yet implemented: LoadType = " + surfLoad.LoadType + ", nDofs = " + surfLoad.NumberOfLoadParts);
                }
            }

            return pressure;
        }

        /// <summary>
        /// Gets the element surface pressures.
        /// </summary>
        /// <param name="internalElementIds">The internal element ids.</param>
        /// <param name="loadCaseIds">The load case ids.</param>
        /// <returns>loads from BEUSLO card in SIN-file</returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        /// <exception cref="System.NotImplementedException">This surface load type is not yet implemented</exception>
        public Dictionary<int, List<double>> GetElementSurfacePressures(List<int> internalElementIds, List<int> loadCaseIds)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            var surfLoads = new List<BeUsLo>();
            int superElementReference = this._currentSuperElement.SuperElementReference;
            var results = this._basicSifTool.CardResult("BEUSLO", superElementReference);
            foreach (var result in results)
            {
                var tempResult = new BeUsLo(result);
                // Cards are filtered once for all requested pairs, so the file is read a single
                // time instead of once per element and load case.
                if (internalElementIds.Contains((int)tempResult.InternalElementNumber) && loadCaseIds.Contains((int)tempResult.LocalLoadCase))
                {
                    surfLoads.Add(tempResult);
                }
            }

            var resultDict = new Dictionary<int, List<double>>();
            // The pressures list of each element follows the order of loadCaseIds, one entry per
            // requested case, with 0.0 where no card matched.
            for (int elementIdIdx = 0; elementIdIdx < internalElementIds.Count; elementIdIdx++)
            {
                var internalElementId = internalElementIds[elementIdIdx];
                var pressures = new List<double>();
                for (int loadCaseIdIdx = 0; loadCaseIdIdx < loadCaseIds.Count; loadCaseIdIdx++)
                {
                    var loadCaseId = loadCaseIds[loadCaseIdIdx];
                    var pressure = 0.0;
                    foreach (var surfLoad in surfLoads)
                    {
                        if (surfLoad.InternalElementNumber == internalElementId && surfLoad.LocalLoadCase == loadCaseId)
                        {
                            if (surfLoad.LoadType == 1 && surfLoad.NumberOfLoadParts > 0)
                            {
                                // distributed load
                                int numDof = surfLoad.NumberOfLoadParts;
                                double local = 0.0;
                                for (int dof = 1; dof <= numDof; dof++)
                                {
                                    local += surfLoad.RealLoadPart(dof);
                                }

                                if (surfLoad.Side == 3)
                                {
                                    pressure -= local / numDof;
                                }
                                else
                                {
                                    pressure += local / numDof;
                                }
                            }
                            else if (surfLoad.LoadType == 2 && surfLoad.NumberOfLoadParts > 2)
                            {
                                // component pressure load
                                double xPart = surfLoad.RealLoadPart(1);
                                double yPart = surfLoad.RealLoadPart(2);
                                double zPart = surfLoad.RealLoadPart(3);
                                double normalPressure = this.ConvertComponentLoadToNormalPressure(internalElementId, xPart, yPart, zPart);
                                if (surfLoad.Side == 3)
                                {
                                    pressure -= normalPressure;
                                }
                                else
                                {
                                    pressure += normalPressure;
                                }
                            }
                            else
                            {
                                // Unlike the single-element lookup, this raises
                                // NotImplementedException for an unsupported load type or part
                                // count.
                                throw new NotImplementedException("This surface load type is not yet implemented: LoadType = " + surfLoad.LoadType + ", nDofs = " + surfLoad.NumberOfLoadParts);
                            }
                        }
                    }

                    pressures.Add(pressure);
                }

                // A repeated id in internalElementIds makes Dictionary.Add throw an
                // ArgumentException.
                resultDict.Add(internalElementId, pressures);
            }

            return resultDict;
        }

        /// <summary>
        /// Converts the component load in a local position to normal pressure.
        /// </summary>
        /// <param name="internalElementId">The internal element id.</param>
        /// <param name="xPart">xPart of the local load vector</param>
        /// <param name="yPart">yPart of the local load vector</param>
        /// <param name="zPart">zPart of the local load vector</param>
        /// <returns>the normal pressure on the element specified</returns>
        private double ConvertComponentLoadToNormalPressure(int internalElementId, double xPart, double yPart, double zPart)
        {
            try
            {
                var elementNodes = this.GetElementNodes(internalElementId);

                // get the two local vectors
                bool firstNode = false;
                bool secondNode = false;
                bool thirdNode = false;
                double x0 = 0.0;
                double y0 = 0.0;
                double z0 = 0.0;
                // These defaults stay in use when the element has fewer than three nodes, giving a
                // normal along global Z.
                var locVector1 = new Vector3D(1.0, 0.0, 0.0);
                var locVector2 = new Vector3D(0.0, 1.0, 0.0);
                double angle = 0.0;
                // The first node is the origin, the second defines the first edge, and every later
                // node is a candidate for the second edge.
                foreach (IModelNode elementNode in elementNodes)
                {
                    if (!firstNode)
                    {
                        x0 = elementNode.X;
                        y0 = elementNode.Y;
                        z0 = elementNode.Z;
                        firstNode = true;
                    }
                    else if (!secondNode)
                    {
                        var x = elementNode.X;
                        var y = elementNode.Y;
                        var z = elementNode.Z;
                        locVector1 = new Vector3D(x - x0, y - y0, z - z0);
                        secondNode = true;
                    }
                    else
                    {
                        var x = elementNode.X;
                        var y = elementNode.Y;
                        var z = elementNode.Z;
                        var tempVector = new Vector3D(x - x0, y - y0, z - z0);
                        // The dot product of each later edge with the first edge is kept at its
                        // lowest, so the second in-plane vector is the edge from node one that
                        // points least along the first edge. For a square with nodes (0,0,0),
                        // (1,0,0), (1,1,0), (0,1,0) the dot products are 1 and 0, so (0,1,0) is
                        // chosen.
                        var tempAngle = Vector3D.DotProduct(locVector1, tempVector);
                        if (!thirdNode)
                        {
                            locVector2 = tempVector;
                            angle = tempAngle;
                            thirdNode = true;
                        }
                        else
                        {
                            if (tempAngle < angle)
                            {
                                locVector2 = tempVector;
                                angle = tempAngle;
                            }
                        }
                    }
                }

                // find the normal vector of the two local vectors
                var normVector = Vector3D.CrossProduct(locVector1, locVector2);
                normVector.Normalize();

                // find the normal pressure
                double normalPressure = normVector.X * xPart + normVector.Y * yPart + normVector.Z * zPart;
                return normalPressure;
            }
            catch (Exception e)
            {
                // Any failure here, including one raised while reading the nodes, is rethrown as
                // an ArithmeticException carrying the element id.
                throw new ArithmeticException("Error: Could not convert component load to surface pressure for given element: " + internalElementId + ", " + e.Message);
            }
        }

        /// <summary>
        /// Gets the names of the beam section cards.
        /// </summary>
        /// <returns>The names of all beam section cards related to the loaded super element</returns>
        public List<string> GetBeamSectionCardNames()
        {
            // No open check is made here, unlike the other public members.
            int superElementReference = this._currentSuperElement.SuperElementReference;

            // The list of contents is built with null and handed to a new element handler for each
            // call.
            var listOfContents = new ListOfContents(null);
            var elementHandler = new ElementHandler(listOfContents);
            List<string> cards = elementHandler.GetBeamSectionCards(superElementReference);
            return cards;
        }

        /// <summary>
        /// Gets the beam section.
        /// </summary>
        /// <param name="internalElementId">The internal element id.</param>
        /// <returns>any of the valid subclasses of H/G-type Cards.</returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        public BasicBeamSection GetBeamSection(int internalElementId)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            int superElementReference = this._currentSuperElement.SuperElementReference;
            // -1 means no geometry reference has been found; geometry numbers found in the file
            // are taken to be zero or more.
            int geoNo = -1;
            var cards = this._basicSifTool.CardResult("GELREF1", superElementReference);
            foreach (var result in cards)
            {
                var card = new gElref1();
                card.SetData(result);
                if (card.internalElementNumber == internalElementId)
                {
                    // Only the first geometry reference of the element is used, and the search
                    // stops at the first matching element card.
                    geoNo = card.GeometryReferences[0];
                    break;
                }
            }

            // An element with no GELREF1 card has no section, so null is returned without reading
            // the section cards.
            if (geoNo < 0)
            {
                return null;
            }

            // Section card types are searched in a fixed order and the first card with the
            // geometry number wins, so a GBARM card is preferred over every later type.
            cards = this._basicSifTool.CardResult("GBARM", superElementReference);
            foreach (var result in cards)
            {
                var card = new GBarm(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            cards = this._basicSifTool.CardResult("GLSEC", superElementReference);
            foreach (var result in cards)
            {
                var card = new GLsec(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            cards = this._basicSifTool.CardResult("GLSECR", superElementReference);
            foreach (var result in cards)
            {
                var card = new GLsecR(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            cards = this._basicSifTool.CardResult("GCHAN", superElementReference);
            foreach (var result in cards)
            {
                var card = new GChan(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            cards = this._basicSifTool.CardResult("GCHANR", superElementReference);
            foreach (var result in cards)
            {
                var card = new GChanR(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            cards = this._basicSifTool.CardResult("GIORH", superElementReference);
            foreach (var result in cards)
            {
                var card = new GIorH(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            cards = this._basicSifTool.CardResult("GIORHR", superElementReference);
            foreach (var result in cards)
            {
                var card = new GIorHr(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            cards = this._basicSifTool.CardResult("GUSYI", superElementReference);
            foreach (var result in cards)
            {
                var card = new GUsyI(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            cards = this._basicSifTool.CardResult("GBOX", superElementReference);
            foreach (var result in cards)
            {
                var card = new GBox(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            cards = this._basicSifTool.CardResult("GPIPE", superElementReference);
            foreach (var result in cards)
            {
                var card = new GPipe(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            cards = this._basicSifTool.CardResult("GTONP", superElementReference);
            foreach (var result in cards)
            {
                var card = new GTonP(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            cards = this._basicSifTool.CardResult("GDOBO", superElementReference);
            foreach (var result in cards)
            {
                var card = new GDoBo(result);
                if (card.GeoNo == geoNo)
                {
                    return card;
                }
            }

            // Null is also returned when the geometry number has no section card of any listed
            // type.
            return null;
        }

        /// <summary>
        /// Gets the beam sections.
        /// </summary>
        /// <param name="internalElementIds">The internal element ids.</param>
        /// <param name="elementToGeoNo">The element to geo no dictionary.</param>
        /// <returns>a dictionary of BasicBeamSection, where the key is the GeoNo</returns>
        /// <exception cref="System.IO.FileNotFoundException">
        /// Error: The .SIN file is not correctly opened
        /// </exception>
        public Dictionary<int, BasicBeamSection> GetBeamSections(List<int> internalElementIds, out Dictionary<int, int> elementToGeoNo)
        {
            if (this._basicSifTool == null)
            {
                throw new FileNotFoundException("Error: The .SIN file is not correctly opened");
            }

            int superElementReference = this._currentSuperElement.SuperElementReference;
            // The out map is filled before the section lookup; its values are the geometry numbers
            // the section cards are matched against.
            elementToGeoNo = new Dictionary<int, int>();
            var bsss = new Dictionary<int, BasicBeamSection>();
            var cards = this._basicSifTool.CardResult("GELREF1", superElementReference);
            foreach (var result in cards)
            {
                var card = new gElref1();
                card.SetData(result);
                // Contains on a list makes this scan linear in the number of requested ids for
                // each element card.
                if (internalElementIds.Contains(card.internalElementNumber))
                {
                    var geoNo = card.GeometryReferences[0];
                    // A second GELREF1 card for the same element makes Add throw.
                    elementToGeoNo.Add(card.internalElementNumber, geoNo);
                }
            }

            cards = this._basicSifTool.CardResult("GBARM", superElementReference);
            foreach (var result in cards)
            {
                var card = new GBarm(result);
                // Many elements can share one geometry number, so the result is keyed by geometry
                // number and each section appears once.
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    // Two section cards with the same geometry number, even of different types,
                    // make Add throw.
                    bsss.Add(card.GeoNo, card);
                }
            }

            cards = this._basicSifTool.CardResult("GLSEC", superElementReference);
            foreach (var result in cards)
            {
                var card = new GLsec(result);
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    bsss.Add(card.GeoNo, card);
                }
            }

            cards = this._basicSifTool.CardResult("GLSECR", superElementReference);
            foreach (var result in cards)
            {
                var card = new GLsecR(result);
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    bsss.Add(card.GeoNo, card);
                }
            }

            cards = this._basicSifTool.CardResult("GCHAN", superElementReference);
            foreach (var result in cards)
            {
                var card = new GChan(result);
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    bsss.Add(card.GeoNo, card);
                }
            }

            cards = this._basicSifTool.CardResult("GCHANR", superElementReference);
            foreach (var result in cards)
            {
                var card = new GChanR(result);
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    bsss.Add(card.GeoNo, card);
                }
            }

            cards = this._basicSifTool.CardResult("GIORH", superElementReference);
            foreach (var result in cards)
            {
                var card = new GIorH(result);
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    bsss.Add(card.GeoNo, card);
                }
            }

            cards = this._basicSifTool.CardResult("GIORHR", superElementReference);
            foreach (var result in cards)
            {
                var card = new GIorHr(result);
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    bsss.Add(card.GeoNo, card);
                }
            }

            cards = this._basicSifTool.CardResult("GUSYI", superElementReference);
            foreach (var result in cards)
            {
                var card = new GUsyI(result);
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    bsss.Add(card.GeoNo, card);
                }
            }

            cards = this._basicSifTool.CardResult("GBOX", superElementReference);
            foreach (var result in cards)
            {
                var card = new GBox(result);
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    bsss.Add(card.GeoNo, card);
                }
            }

            cards = this._basicSifTool.CardResult("GPIPE", superElementReference);
            foreach (var result in cards)
            {
                var card = new GPipe(result);
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    bsss.Add(card.GeoNo, card);
                }
            }

            cards = this._basicSifTool.CardResult("GTONP", superElementReference);
            foreach (var result in cards)
            {
                var card = new GTonP(result);
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    bsss.Add(card.GeoNo, card);
                }
            }

            cards = this._basicSifTool.CardResult("GDOBO", superElementReference);
            foreach (var result in cards)
            {
                var card = new GDoBo(result);
                if (elementToGeoNo.Values.Contains(card.GeoNo))
                {
                    bsss.Add(card.GeoNo, card);
                }
            }

            return bsss;
        }

        /// <summary>
        /// Gets the beam section.
        /// </summary>
        /// <param name="internalElementId">The internal element id.</param>
        /// <param name="area">The area.</param>
        /// <param name="sectModWx">The sect module wx.</param>
        /// <param name="sectModWy">The sect module wy.</param>
        /// <param name="sectModWz">The sect module wz.</param>
        /// <param name="staticAreaSy">The static area sy.</param>
        /// <param name="staticAreaSz">The static area sz.</param>
        public void GetBeamSectionProperties(int internalElementId, out double area, out double sectModWx, out double sectModWy, out double sectModWz, out double staticAreaSy, out double staticAreaSz)
        {
            area = 0.0;
            sectModWx = 0.0;
            sectModWy = 0.0;
            sectModWz = 0.0;
            staticAreaSy = 0.0;
            staticAreaSz = 0.0;
            // This method and GetBeamElementStress make no open check and let errors from SIFTool
            // pass through unwrapped.
            SIFTool.GetBeamSection(false, ref internalElementId, ref area, ref sectModWx, ref sectModWy, ref sectModWz, ref staticAreaSy, ref staticAreaSz);
        }

        /// <summary>
        /// Gets the beam element stress.
        /// </summary>
        /// <param name="internalElementId">The internal element id.</param>
        /// <param name="loadId">The load id.</param>
        /// <param name="sigxxArray">The sigxx array.</param>
        /// <param name="sigbyxArray">The sigbyx array.</param>
        /// <param name="sigbzxArray">The sigbzx array.</param>
        /// <param name="tauTxArray">The tau t array.</param>
        /// <param name="tauxyArray">The tauxy array.</param>
        /// <param name="tauxzArray">The tauxz array.</param>
        /// <param name="vonMisesArray">The von mises array.</param>
        public void GetBeamElementStress(int internalElementId, int loadId, out double[] sigxxArray, out double[] sigbyxArray, out double[] sigbzxArray, out double[] tauTxArray, out double[] tauxyArray, out double[] tauxzArray, out double[] vonMisesArray)
        {
            // Each stress array is created with three entries before being filled by reference.
            sigxxArray = new double[3];
            sigbyxArray = new double[3];
            sigbzxArray = new double[3];
            tauTxArray = new double[3];
            tauxyArray = new double[3];
            tauxzArray = new double[3];
            vonMisesArray = new double[3];
            SIFTool.GetBeamElementStress(false, internalElementId, loadId, ref sigxxArray, ref sigbyxArray, ref sigbzxArray, ref tauTxArray, ref tauxyArray, ref tauxzArray, ref vonMisesArray);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="GeneralResultFileReader" /> class.
        /// </summary>
        ~GeneralResultFileReader()
        {
            // The finalizer restores the directory and closes the tool in the same way as Dispose,
            // for an instance that was not disposed.
            Directory.SetCurrentDirectory(this._mOriginalCurrentDirectory);
            if (this._basicSifTool != null)
            {
                this._basicSifTool.Close();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose restores the directory saved at construction, then closes the tool only when
            // it was opened.
            Directory.SetCurrentDirectory(this._mOriginalCurrentDirectory);
            if (this._basicSifTool != null)
            {
                this._basicSifTool.Close();
            }

            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
