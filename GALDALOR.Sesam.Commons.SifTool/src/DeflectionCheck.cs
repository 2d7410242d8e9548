#region Using directives

using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

#endregion

namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Finds the mesh nodes closest to two given points and measures the largest relative
    /// transverse displacement between them for one result case. BuildTargetNodeSet scans all
    /// GCOORD records to pick the two end nodes into targetNodes, and it must succeed before
    /// GetDeflections, which reads RVNODDIS results for exactly those nodes. The first node's
    /// displacement and rotation, expressed in a local frame built from both nodes and the
    /// direction, are subtracted from the other node's local Z displacement. All reads go through
    /// the one shared record administrator, and nodal component definitions are cached per super
    /// element and card reference.
    /// </summary>
    internal class DeflectionCheck {
        #region Constructors.
		/// <summary>
		/// Timing is recorded only when a timing object is given; a null one turns all stopwatch
		/// work off for the life of the instance.
		/// </summary>
		internal DeflectionCheck(StreamWriter aStreamWriter, TimingResults theInternalTimingResult) {
	        this.aStreamWriter = aStreamWriter;
            this.theInternalTimingResult = theInternalTimingResult;
            if (this.theInternalTimingResult != null) {
                computeTimingResults = true;
            }
            this.recordAdministrator = new AdministrateDataRecord();
		}
	    #endregion        
    
        #region Internals.
        /// <summary>
        /// Returns true only when both end nodes were found within tol; on false, targetNodes is
        /// null and a later GetDeflections throws because no nodal results can be gathered.
        /// </summary>
        internal bool BuildTargetNodeSet(int superElementReference, ComparablePoint p1, ComparablePoint p2, ComparableVector direction, double tol) {
            bool returnValue = false;
            SIFToolLowerCase.csel73(ref superElementReference);
            direction.Normalize();
            this.FindEndNodes(superElementReference, p1, p2, tol);
            if (this.targetNodes != null) { returnValue = true; }
            return returnValue;
        }

        /// <summary>
        /// Requires a prior successful BuildTargetNodeSet. The result is written to dist, and
        /// failures surface as IOException.
        /// </summary>
        internal void GetDeflections(int superElementReference, ExternalResultData externalResultData, ComparableVector direction, out double dist) {
            SIFToolLowerCase.csel73(ref superElementReference);
            direction.Normalize(); 
            dist = this.GetMaximalDeflection(superElementReference, externalResultData, direction);
        }
        #endregion

        #region Privates.
        /// <summary>
        /// targetNodes is reset on every call, so a failed search also clears a pair found earlier.
        /// When both are found, the list order is P1 then P2, which later code relies on.
        /// </summary>
        void FindEndNodes(int superElementReference, ComparablePoint p1, ComparablePoint p2, double tol) {
            ResultNode P1 = null;
            ResultNode P2 = null;
            SearchForEndNodes(superElementReference, p1, p2, tol, out P1, out P2);
            this.targetNodes = null;
            if (P1 != null && P2 != null) {
                this.targetNodes = new List<ResultNode>();
                this.targetNodes.Add(P1);
                this.targetNodes.Add(P2);
            }
        }
        
        /// <summary>
        /// The three points are P1, P2 and P1 moved by the normalised direction, handed in that
        /// order to the LocalCoordinateTransformation constructor.
        /// </summary>
        private List<ComparablePoint> CreatePointsForLocalCoordinateTransformation(ResultNode P1, ResultNode P2, ComparableVector direction) {
            List<ComparablePoint> points = new List<ComparablePoint>(3);
            ComparablePoint xP1 = P1.NodeCoordInComparablePointForm();
            ComparablePoint xP2 = P2.NodeCoordInComparablePointForm();
            ComparablePoint xDir = xP1 + direction.P;
            points.Add(xP1);
            points.Add(xP2);
            points.Add(xDir);
            
            return points;
        }

        /// <summary>
        /// Worked example: with P1 at local Z displacement 0.002, P2 at 0.010, a sine of 0.001 at
        /// P1 and P2 lying 5 along local X, the shear is -0.005. The value t is then 0.010 - 0.002
        /// + 0.005 = 0.013, and the method returns -0.013.
        /// </summary>
        double GetMaximalDeflection(int superElementReference, ExternalResultData externalResultData, ComparableVector direction) {
            Stopwatch stopwatch1 = null;
            if (this.computeTimingResults) {
                stopwatch1 = new Stopwatch();
                stopwatch1.Start();
            }
            double maximumValue = 0d;
            Stopwatch stopwatch2 = null;
            if (this.computeTimingResults) {
                stopwatch2 = new Stopwatch();
                stopwatch2.Start();
            }
            List<NodeResultData> data = this.GetNodeResultData(superElementReference, externalResultData);
            // A null list means no target node had a result record, which includes the case of no
            // target nodes at all. A shorter list means some nodes lacked results, and the pairing
            // of data entries with target nodes would then be off.
            if (data == null) {
                throw new IOException("Error from IBasicSIFTool.GetDeflections::GetMaximalDeflection - Nodal results cannot be found in data base");
            } else if (data.Count != this.targetNodes.Count) {
                throw new IOException("Error from IBasicSIFTool.GetDeflections::GetMaximalDeflection - Some nodal results cannot be found in data base");
            }
            if (this.computeTimingResults && stopwatch2 != null) {
                stopwatch2.Stop();
                this.theInternalTimingResult.IncrementTimeInGetNodeResultData = stopwatch2.ElapsedMilliseconds;
            }            
            // The first and last target nodes are the two end nodes, and data[0] belongs to the
            // first of them because results are gathered in targetNodes order.
            List<ComparablePoint> points = CreatePointsForLocalCoordinateTransformation(this.targetNodes[0], this.targetNodes[this.targetNodes.Count - 1], direction);
            ComparableVector P1LocalDisplacements;
            double P1Sine;
            // Compute local coordinate transformation and local displacements and sine at p1.
            LocalCoordinateTransformation lcT = PrepareForComputingDeflection(points, data[0].Noderesult, data[0].Nodedata, out P1LocalDisplacements, out P1Sine);
            // Subtract local displacement at p1 from the remaining and get the maximum
            // To simplify work look at absolute values. 
            int count = 0;
            foreach (NodeResultData nodeResultData in data) {
                // The first entry is P1 itself, which serves only as the reference, so it is
                // skipped.
                if (count++ > 0) {
                    NodeResult Noderesult = nodeResultData.Noderesult;
                    // The local X coordinate of the vector from P1 to this node is the lever arm
                    // for the rigid rotation term.
                    ComparableVector dispP1P2 = lcT.GlobalToLocal(new ComparableVector(points[0], Noderesult.NodeCoordInComparablePointForm()));
                    double xP1P2 = dispP1P2.X;
                    ComparableVector Displ = Noderesult.GetTranslationDisplacements();
                    // Displacements stored in a node-local system are first brought to global,
                    // because lcT transforms from global only.
                    if (nodeResultData.Nodedata.HasNodeDisplacementTransformation) {
                        ComparableVector ComponentsInGlobal = nodeResultData.Nodedata.LocalToGlobalDisplacement(Displ);
                        Displ = ComponentsInGlobal;
                    }

                    ComparableVector displi = lcT.GlobalToLocal(Displ);
                    double rz2 = displi.Z;
                    double rz1 = P1LocalDisplacements.Z;
                    double shear = -P1Sine*xP1P2;
                    double t = rz2 - rz1 - shear;
                    // The comparison uses magnitudes but keeps the sign of t; a strict
                    // greater-than keeps the earlier of two equal magnitudes.
                    if (Math.Abs(t) > Math.Abs(maximumValue)) {
                        maximumValue = t;
                    }
                }
                count++;
                }
            if (this.computeTimingResults && stopwatch1 != null) {
                stopwatch1.Stop();
                this.theInternalTimingResult.IncrementTimeInGetMaximalDeflection = stopwatch1.ElapsedMilliseconds;
            }
            return -maximumValue;
        }

        /// <summary>
        /// Builds one NodeResultData per target node, in targetNodes order, looking up RVNODDIS by
        /// result case number and internal node number. Nodes without a record are skipped
        /// silently, and the method returns null when none are found.
        /// </summary>
        private List<NodeResultData> GetNodeResultData(int superElementReference, ExternalResultData externalResultData) {
            List<NodeResultData> returnValue = null;
            bool ComplexFlag = externalResultData.ComplexFlag > 0;
            int NREF = 2;
            int[] IREF = {externalResultData.ExternalResultCaseNumber, 0, 0};
            if (this.targetNodes != null) {
                foreach (ResultNode rn in this.targetNodes) {
                    int astat;
                    IREF[1] = rn.InternalNodeNumber;
                    // A positive astat both signals that the record was found and is passed on to
                    // read that record's data.
                    SIFToolLowerCase.gres73(this.recordAdministrator, "RVNODDIS", IREF, ref NREF, out astat);
                    if (astat > 0) {
                        SuperElementResults sr = SuperElementRecordReader.SetSuperElementResults(this.recordAdministrator, superElementReference, "RVNODDIS", astat);
                        RVNodDis rvComp = GetRVNodDis(superElementReference, sr, ComplexFlag);
                        NodeData nd = GetNodeData(superElementReference, rvComp);
                        NodeResult nr = GetNodeResultData(sr, rvComp);
                        nr.SetNode(rn);
                        nr.SetExternalResultCaseNumber(externalResultData.ExternalResultCaseNumber);
                        if (nd != null && nr != null) {
                            if (returnValue == null) {
                                returnValue = new List<NodeResultData>(this.targetNodes.Count);
                            }
                            returnValue.Add(new NodeResultData(nd, nr));
                        }
                    }
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Fills real and imaginary component lists through the card's component definition and
        /// wraps them as the node's displacements; the node and result case are attached by the
        /// caller.
        /// </summary>
        private NodeResult GetNodeResultData(SuperElementResults sr, RVNodDis rvComp) {
            List<double> real = null; 
            List<double> imaginary = null;
            NodeResult returnValue = new NodeResult();
            rvComp.SetVectorData<RDNodRes>(sr, rvComp.ComponentDefinition, out real, out imaginary);
            returnValue.SetNodeDisplacements(new NodeComponents(real, imaginary));
            return returnValue;
        }
        
        /// <summary>
        /// Lazily creates the cache and reads a definition from the file only on a miss, so each
        /// super element and card reference pair is read at most once per instance.
        /// </summary>
        private ComponentDataTypeDefinition<RDNodRes> GetNodalComponentTypeDefinition(Pair p) {
            ComponentDataTypeDefinition<RDNodRes> returnValue = null;
            bool flag = false;
            if (this.nodalComponentTypeDefinition != null) {
                if (!this.nodalComponentTypeDefinition.TryGetValue(p, out returnValue)) { flag = true; }
            } else {
                this.nodalComponentTypeDefinition = new Dictionary<Pair, ComponentDataTypeDefinition<RDNodRes>>();
                flag = true;
            }
            if (flag) {
                returnValue = this.ReadComponentDataTypeDefinition<RDNodRes>(p);
                this.nodalComponentTypeDefinition.Add(p, returnValue);    
            }
            return returnValue;
        }

        /// <summary>
        /// Pair.Second is used as the record reference and Pair.First as the super element
        /// reference, and the record name comes from the component type's Name. The lookup status
        /// is passed on unchecked.
        /// </summary>
        private ComponentDataTypeDefinition<T> ReadComponentDataTypeDefinition<T>(Pair p) where T : BasisDataType, new() {
            T component = new T();
            int astat = 0;
            int NREF = 0;
            int[] IREF = { p.Second, 0, 0 };
            NREF = 1;                
            SIFToolLowerCase.gres73(this.recordAdministrator, component.Name, IREF, ref NREF, out astat);
            ComponentDataTypeDefinition<T> returnValue = new ComponentDataTypeDefinition<T>();
            returnValue.SetData(SuperElementRecordReader.SetSuperElementResults(this.recordAdministrator, p.First, component.Name, astat));
            return returnValue;
        }

        /// <summary>
        /// Both P1's translation and its rotation are brought to global when the node has its own
        /// transformation, and then into the local frame. The local Y component of the rotation is
        /// returned as the sine used for the rigid rotation correction.
        /// </summary>
        private LocalCoordinateTransformation PrepareForComputingDeflection(List<ComparablePoint> points, NodeResult nr, NodeData nd, out ComparableVector localDisplacementsAtP1, out double sineAtP1) {
            LocalCoordinateTransformation localCoordinateTransformation = new LocalCoordinateTransformation(points);
            ComparableVector P1Displacement = nr.GetTranslationDisplacements();
            if (nd.HasNodeDisplacementTransformation) {
                ComparableVector ComponentsInGlobal = nd.LocalToGlobalDisplacement(P1Displacement);
                P1Displacement = ComponentsInGlobal;
            }
            localDisplacementsAtP1 = localCoordinateTransformation.GlobalToLocal(P1Displacement);
            ComparableVector P1Rotation = nr.GetRotationDisplacements();
            if (nd.HasNodeRotationTransformation) {
                ComparableVector ComponentsInGlobal = nd.LocalToGlobalRotation(P1Rotation);
                P1Rotation = ComponentsInGlobal;
            }
            ComparableVector temp = localCoordinateTransformation.GlobalToLocal(P1Rotation);
            sineAtP1 = temp.Y;
            return localCoordinateTransformation;
        }
        
        /// <summary>
        /// Transformations are looked up only when the card's first external reference equals 1. A
        /// missing BNDOF record then throws, and each transformation stays null unless BNDOF
        /// reports it.
        /// </summary>
        private NodeData GetNodeData(int superElementReference, RVNodDis rvComp) {
            NodeTransformation nodeDisplacementTransformation = null;
            NodeTransformation nodeRotationTransformation = null;
            if (rvComp.ExternalCardRefNo1 == 1) {
                int astat, NREF;
                int[] IREF = new int[3];
                IREF[0] = rvComp.NodeNumber;
                NREF = 1;
                SIFToolLowerCase.gres73(this.recordAdministrator, "BNDOF", IREF, ref NREF, out astat);
                int result = astat;
                if (result > 0) {
                    bNdof sr = new bNdof();
                    sr.SetData(SuperElementRecordReader.SetSuperElementResults(this.recordAdministrator, superElementReference, "BNDOF", result));
                    if (sr.ExistsDisplacementTransformation) {
                        // IREF is reused: slot 0 is overwritten with the coordinate system
                        // reference, and NREF stays 1, before each BNTRCOS lookup.
                        IREF[0] = sr.CoordinateSystemReferenceNumberForDisplacement;
                        nodeDisplacementTransformation = GetNodeTransformation(superElementReference, IREF, NREF);
                    }
                    if (sr.ExistsRotationalTransformation) {
                        IREF[0] = sr.CoordinateSystemReferenceNumberForRotation;
                        nodeRotationTransformation = GetNodeTransformation(superElementReference, IREF, NREF);
                    }
                } else {
                    throw new IOException("Error from IBasicSIFTool.GetDeflections::GetNodeData - Nodal transformations cannot be found in data base");
                }
            }
            List<int> aList = null;
            List<string> bList = null;
            rvComp.SetComponentData<RDNodRes>(rvComp.ComponentDefinition, out aList, out bList);
            return new NodeData(new BasicComponents(aList, bList), nodeDisplacementTransformation, nodeRotationTransformation);
        }
        
        /// <summary>
        /// Reads the BNTRCOS record selected by IREF and wraps its transformation; the lookup
        /// status is passed on without a check.
        /// </summary>
        private NodeTransformation GetNodeTransformation(int superElementReference, int[] IREF, int NREF) {
            int astat = 0;
            SIFToolLowerCase.gres73(this.recordAdministrator, "BNTRCOS", IREF, ref NREF, out astat);
            bNtrcos sr = new bNtrcos();
            sr.SetData(SuperElementRecordReader.SetSuperElementResults(this.recordAdministrator, superElementReference, "BNTRCOS", astat));
            return new NodeTransformation(sr.Transformation);
        }

        /// <summary>
        /// Marks the card as complex before the component definition is attached whenever the
        /// result case's complex flag is positive. The definition comes from the cache keyed by
        /// super element and the card's first external reference.
        /// </summary>
        private RVNodDis GetRVNodDis(int superElementReference, SuperElementResults sr, bool ComplexFlag) {
            RVNodDis returnValue = new RVNodDis();
            returnValue.SetData(sr);
            if (ComplexFlag) { returnValue.ItIsComplexData(); }
            returnValue.ComponentDefinition = this.GetNodalComponentTypeDefinition(new Pair(superElementReference, returnValue.ExternalCardRefNo1));
            return returnValue;
        }
        
        /// <summary>
        /// Compares every GCOORD node with both points, keeping the nearest one strictly inside tol
        /// for each. Example with tol 0.01: a node 0.004 from p1 becomes P1, and a later node 0.002
        /// from p1 replaces it. GNODE data is read only for a node that becomes a candidate.
        /// </summary>
        void SearchForEndNodes(int superElementReference, ComparablePoint p1, ComparablePoint p2, double tol, out ResultNode P1, out ResultNode P2 ) {
            P1 = null;
            P2 = null;
            int nentr = 0;
            int t1 = 0;
            int[] tang = new int[3];
            SIFToolLowerCase.gnrc73("GCOORD", tang, ref t1, out nentr);
            double distP1 = tol;
            double distP2 = tol;
            int latn = nentr;
            if (latn > 0) {
                int ntxt2 = 1;
                for (int i = 0; i < latn; i++) {
                    tang[0] = i + 1;
                    ResultNode rnP = new ResultNode();
                    SIFToolLowerCase.gres73(this.recordAdministrator, "GCOORD", tang, ref ntxt2, out nentr);
                    rnP.SetNodalCoordinates(SuperElementRecordReader.SetSuperElementResults(this.recordAdministrator, superElementReference, "GCOORD", nentr));
                    ComparablePoint q = rnP.NodeCoordInComparablePointForm();
                    double t1p1 = p1.DistanceToPoint(q);
                    double t1p2 = p2.DistanceToPoint(q);
                    // Because of the else-if, a node that improves the p1 match is never
                    // considered for p2 in the same pass, even if it also lies within tol of p2.
                    if (t1p1 < distP1) {
                        SIFToolLowerCase.gres73(this.recordAdministrator, "GNODE", tang, ref ntxt2, out nentr);
                        rnP.SetData(SuperElementRecordReader.SetSuperElementResults(this.recordAdministrator, superElementReference, "GNODE", nentr));
                        distP1 = t1p1;
                        P1 = rnP;
                    } else if (t1p2 < distP2) {
                        SIFToolLowerCase.gres73(this.recordAdministrator, "GNODE", tang, ref ntxt2, out nentr);
                        rnP.SetData(SuperElementRecordReader.SetSuperElementResults(this.recordAdministrator, superElementReference, "GNODE", nentr));
                        distP2 = t1p2;
                        P2 = rnP;
                    }
                }
            }
        }
        #endregion
     
        #region Privates.
        /// <summary>
        /// Set once in the constructor; every stopwatch branch checks it.
        /// </summary>
        readonly bool computeTimingResults;
        readonly AdministrateDataRecord recordAdministrator;
        readonly TimingResults theInternalTimingResult;
        readonly public StreamWriter aStreamWriter;

        // Container for storing internal nodes numbers in compute order.
        List<ResultNode> targetNodes;
        /// <summary>
        /// Cache of nodal component definitions keyed by super element and card reference, created
        /// on first use by GetNodalComponentTypeDefinition.
        /// </summary>
        Dictionary<Pair, ComponentDataTypeDefinition<RDNodRes>> nodalComponentTypeDefinition;
        #endregion
    }
}
