/*
 * Reads result data from a .SIN database through the SIFTool routines and also forwards
 * model-building calls to an AnalysisModel. Open or one of the two OpenSINDataBase variants must
 * run first: they set the unit number and file names used by the SIFTool calls. Most readers then
 * select a superelement with csel73 and fetch records with gres73. gres73 finds a record by card
 * name and up to three integer keys in NPTR, and each found record is read through the shared
 * AdministrateDataRecord. Element results are assembled from stress, strain and force cards. Their
 * result-point, coordinate-system and component definitions are cached per instance so that
 * repeated element queries do not re-read them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using GALDALOR.Commons.Geometry;

namespace GALDALOR.Sesam.Commons.SifTool
{
	/// <summary>
	/// Each open method writes m_IMD and the prefix and name fields, and the readers share the one
	/// record administrator, so one instance serves one open database at a time.
	/// </summary>
	public class BasicSIFTool : IBasicSIFTool,IBuildInterfaceFile,IBuildInterfaceFileInternal
	{
		const int m_outputLUMES = 6;
		const int m_outputLUNOR = 6;
		private string m_Prefix;
		private string m_Filename;
		StreamWriter m_aStreamWriter;
		AdministrateDataRecord m_recordAdministrator;
		/// <summary>
		/// Cache of coordinate-system definitions keyed by (superelement, coordinate reference). It
		/// is created on first use and never cleared, so entries survive reopening another database
		/// with the same instance.
		/// </summary>
		Dictionary<Pair, InternalElementCoordinateSystemDefinition> m_coordinateSystemDefinition;
		/// <summary>
		/// The stress, strain and force definition caches are keyed by (superelement,
		/// ExternalCardRefNo2 of the result record). Each is created lazily by its
		/// Get...ComponentDataTypeDefinition method.
		/// </summary>
		Dictionary<Pair, ComponentDataTypeDefinition<RDStress>> m_StressComponentDataTypeDefinition;
		Dictionary<Pair, ComponentDataTypeDefinition<RDStrain>> m_StrainComponentDataTypeDefinition;
		Dictionary<Pair, ComponentDataTypeDefinition<RDForces>> m_ForcesComponentDataTypeDefinition;
		Dictionary<Pair, ComponentDataTypeDefinition<RDElnFor>> m_ElementNodalForcesComponentDataTypeDefinition;
		/// <summary>
		/// Created by the first BuildTargetNodeSet call and kept for later GetDeflections calls.
		/// </summary>
		DeflectionCheck m_deflectionChecker;
		/// <summary>
		/// Created on the first GetElement call from whatever m_aListOfContents holds at that
		/// moment, and not rebuilt afterwards.
		/// </summary>
		ElementHandler m_anElementHandler;
		/// <summary>
		/// Replaced on every Contents call.
		/// </summary>
		ListOfContents m_aListOfContents;
		/// <summary>
		/// Set only by InitiateTimingResults; the deflection checker receives the value current at
		/// its creation.
		/// </summary>
		private TimingResults theInternalTimingResult;
		XmlTextWriter tw;
	  
        /// <summary>
        /// The constructor for XMLwriting
        /// </summary>
	    public BasicSIFTool(XmlTextWriter tw)
	    {
	        this.tw = tw;
	        Initialize();
	    }

		public BasicSIFTool()
		{
			Initialize();
		}

		public BasicSIFTool(StreamWriter anSW)
		{
			m_aStreamWriter = anSW;	
			Initialize();

		}

		/// <summary>
		/// Every constructor runs this, so the static SifToolStartUp setup is repeated for each new
		/// instance before its record administrator is created.
		/// </summary>
		private void Initialize()
		{
		    SifToolStartUp.SuppressLicenceCheck = "SuppressLicenceCheck";
            SifToolStartUp.InitializeSiftool();
            m_recordAdministrator = new AdministrateDataRecord();
		}
		#region IPrimarySIFTool implementation

		/// <summary>
		/// This must be called before GetDeflections, since it is the only place the deflection
		/// checker is created. Call InitiateTimingResults before it if the checker should receive a
		/// timing object.
		/// </summary>
		bool IBasicSIFTool.BuildTargetNodeSet(int superElementReference, ComparablePoint p1, ComparablePoint p2, ComparableVector direction, double tol)
		{
			if (m_deflectionChecker == null)
				m_deflectionChecker = new DeflectionCheck(m_aStreamWriter, theInternalTimingResult);
			return m_deflectionChecker.BuildTargetNodeSet(superElementReference, p1, p2, direction, tol);			
		}

	    /// <summary>
	    /// Uses the checker and target node set built by an earlier BuildTargetNodeSet call.
	    /// </summary>
	    void IBasicSIFTool.GetDeflections(int superElementReference, ExternalResultData externalResultData, ComparableVector direction, out double dist)
	    {
	        m_deflectionChecker.GetDeflections(superElementReference, externalResultData, direction, out dist);
	    }

        void IBasicSIFTool.Open(string prefix, string filename, string extension, string status)
		{
			// Status and extension are trimmed and upper-cased with the invariant culture, so "
			// .sin" and "read" are accepted as ".SIN" and "READ".
			string statusIn=status.Trim().ToUpper(CultureInfo.InvariantCulture);
			string extensionIn=extension.Trim().ToUpper(CultureInfo.InvariantCulture);

			// Any extension other than .SIN is rejected before the database is touched.
			if (!extensionIn.Equals(".SIN"))
			{
				const string message = "Error from Open::OPEN73: Illegal file type extension - ";
				throw new FileLoadException(message+extensionIn);
			}

		    OpenSIFDataBase(prefix, filename, extensionIn, statusIn);
		}

		private void OpenSIFDataBase(string prefix, string filename, string extensionIn, string status)
		{
	
	        // The prefix and file name are combined and split again, so a directory part inside
	        // filename moves into m_Prefix. For example, prefix "data" with filename "Model.SIN"
	        // gives m_Prefix "data" plus a separator and m_Filename "Model", and the extension is
	        // passed separately.
	        string fullpath = Path.Combine(prefix, filename);
            m_Prefix = Path.GetDirectoryName(fullpath)+Path.DirectorySeparatorChar;
		    m_Filename = Path.GetFileNameWithoutExtension(fullpath);
            // The database is always opened on unit 1, and Close uses the same field.
            m_IMD = 1;
			string tmpStatusIn = status.Trim().ToUpper(CultureInfo.InvariantCulture);
			status = tmpStatusIn;
			if ((status.Equals("OLD"))||(status.Equals("READ"))||(status.Equals("NEW"))||(status.Equals("SCRATCH")))
			{
                // OPEN73 overwrites tmpStatusIn with the state it found. The requested status is
                // kept in status so that the two can be compared afterwards.
                SIFTool.OPEN73(ref m_IMD, m_Prefix, m_Filename,extensionIn,ref tmpStatusIn);
				// Opening for reading fails if OPEN73 reports ERROR or EMPTY, so an existing file
				// with content is required.
				if ((status.Equals("OLD"))||(status.Equals("READ")))
				{
					if ((tmpStatusIn.Trim().Equals("ERROR"))||(tmpStatusIn.Trim().Equals("EMPTY")))
					{
						const string anErrorMessage="Error from Open::OPEN73: ";
						throw new IOException(anErrorMessage+tmpStatusIn.Trim());
					}
				}
				else if (((status.Equals("NEW"))||(status.Equals("SCRATCH"))) && (!tmpStatusIn.Trim().Equals("EMPTY")))
				{
					const string anErrorMessage="Error from Open::OPEN73: ";
					throw new IOException(anErrorMessage+tmpStatusIn.Trim());
				}
			}
			else
			{
				// Statuses other than OLD, READ, NEW and SCRATCH never reach OPEN73.
				const string anErrorMessage="Error from Open::OPEN73: Unknown SIN db-status: ";
				throw new IOException(anErrorMessage+tmpStatusIn.Trim());
			}
		}

		void IBasicSIFTool.Close()
		{
			int ISTAT=0;
           
            // Closes the unit set by the last open; any nonzero ISTAT becomes an IOException with
            // text from SIFMethods.
            SIFTool.CLOS73(ref m_IMD, ref ISTAT);
			if (ISTAT!= 0)
			{
				throw new IOException(SIFMethods.Methods("Close::CLOS73",ISTAT));		
			}
		}

		void IBasicSIFTool.CloseMessageFile()
		{
			
			// Passes the m_outputLUMES constant to CLOSSQ as the option argument.
			int IOPT = m_outputLUMES; // 6
			int ISTAT = 0;
			SIFTool.CLOSSQ(ref IOPT, ref ISTAT);
			if (ISTAT != 0)
			{
				throw new IOException(SIFMethods.Methods("Close::CLOS73", ISTAT));
			}
		}

		SortedDictionary<int, SuperElementData> IBasicSIFTool.Contents()
		{			
			// Each call builds a new ListOfContents, and the result is also kept for a later first
			// GetElement call.
			m_aListOfContents = new ListOfContents(m_aStreamWriter);			
			return m_aListOfContents.Contents(); 						
		}

	    List<ExternalResultData> IBasicSIFTool.GetResultCaseNames(int superElementReference)
	    {
            return ListOfExternalResultData.GetExternalResultData(m_recordAdministrator, superElementReference);
        }

		Dictionary<string, List<SuperElementResults>> IBasicSIFTool.Results(SuperElementData superElementData)
		{
			Dictionary<string, List<SuperElementResults>> resultMap = new Dictionary<string, List<SuperElementResults>>();
			int superelement_ref_no = superElementData.SuperElementReference;
			// csel73 selects the superelement before any card is read. Every card named in
			// superElementData.Contents is then read for it and stored under the card name.
			SIFToolLowerCase.csel73(ref superelement_ref_no);
			foreach (KeyValuePair<string, int> item in superElementData.Contents)
			{
				resultMap.Add(item.Key, ListOfSuperElementResults.getResultsForCard(m_recordAdministrator, item.Key, superelement_ref_no));
			}
			return resultMap;
		}

        /// <summary>
        /// Same as one entry of Results: it selects the superelement given by ihref and reads one
        /// card for it.
        /// </summary>
        List<SuperElementResults> IBasicSIFTool.CardResult(string card, int ihref)
	    {
            SIFToolLowerCase.csel73(ref ihref);
            return ListOfSuperElementResults.getResultsForCard(m_recordAdministrator, card, ihref);
	    }

        SortedDictionary<string, TextSet> IBasicSIFTool.GetSetRelationShips(int superElementReference)
		{
			return ListOfSetRelationShips.GetSetRelationShips(m_recordAdministrator, superElementReference);
		}

		SortedDictionary<int, int> IBasicSIFTool.GetInternal2ExternalElementNumberMap(int superElementReference)
		{			
			// The boolean chooses the direction: false maps internal to external numbers and true
			// maps external to internal. The card chooses elements (GELMNT1) or nodes (GNODE).
			return NumberMaps.BuildMap0(m_recordAdministrator, false, "GELMNT1", ref superElementReference); 
		}

		SortedDictionary<int, int> IBasicSIFTool.GetExternal2InternalElementNumberMap(int superElementReference)
		{			
			return NumberMaps.BuildMap0(m_recordAdministrator, true, "GELMNT1", ref superElementReference);
		}

		SortedDictionary<int, int> IBasicSIFTool.GetInternal2ExternalNodeNumberMap(int superElementReference)
		{			
			return NumberMaps.BuildMap0(m_recordAdministrator, false, "GNODE", ref superElementReference);
		}

		SortedDictionary<int, int> IBasicSIFTool.GetExternal2InternalNodeNumberMap(int superElementReference)
		{			
			return NumberMaps.BuildMap0(m_recordAdministrator, true, "GNODE", ref superElementReference);
		}

		/// <summary>
		/// Expects the superelement to be selectable by csel73. It returns null when the node has
		/// no GNODE record; otherwise it adds coordinates, displacements and reaction forces, each
		/// only when its card exists.
		/// </summary>
		private NodeResult GetNodeResult(int superElementReference, int resultCase, int internalNodeNumber)
		{
			NodeResult resultNode = null;
			SIFToolLowerCase.csel73(ref superElementReference);
			int NGOTO = 0;
			int NREF = 0;
			// NPTR holds the lookup keys and NREF says how many of them gres73 uses. NREF is
			// passed by ref, so both are set again before every lookup below.
			int[] NPTR = new int[3];
		    NPTR[0] = internalNodeNumber;
			NREF = 1;
			SIFToolLowerCase.gres73(m_recordAdministrator, "GNODE", NPTR, ref NREF, out NGOTO);
		    // Without a GNODE record the node is reported as null and the coordinate and result
		    // cards are not searched.
		    if (NGOTO <= 0) return resultNode;
		    resultNode = new NodeResult();
		    SuperElementResults seData = SuperElementRecordReader.SetSuperElementResults(m_recordAdministrator, superElementReference, "GNODE", NGOTO);			
            resultNode.SetData(seData);
		    NPTR[0] = internalNodeNumber;
		    NREF = 1;
		    SIFToolLowerCase.gres73(m_recordAdministrator, "GCOORD", NPTR, ref NREF, out NGOTO);
		    if (NGOTO > 0)
		    {
		        SuperElementResults seDataCoord = SuperElementRecordReader.SetSuperElementResults(m_recordAdministrator,
		                                                                                          superElementReference,
		                                                                                          "GCOORD", NGOTO);
		        resultNode.SetNodalCoordinates(seDataCoord);
		    }
		    // Displacement and reaction cards are keyed by (result case, internal node), hence two
		    // keys.
		    NPTR[0] = resultCase;
		    NPTR[1] = internalNodeNumber;
		    NREF = 2;
		    SIFToolLowerCase.gres73(m_recordAdministrator, "RVNODDIS", NPTR, ref NREF, out NGOTO);
		    if (NGOTO > 0)
		    {
		        SuperElementResults nodDisData = SuperElementRecordReader.SetSuperElementResults(m_recordAdministrator,
		                                                                                         superElementReference,
		                                                                                         "RVNODDIS", NGOTO);
		        resultNode.SetNodalDisplacements(nodDisData);
		    }
		    NPTR[0] = resultCase;
		    NPTR[1] = internalNodeNumber;
		    NREF = 2;
		    SIFToolLowerCase.gres73(m_recordAdministrator, "RVNODREA", NPTR, ref NREF, out NGOTO);
		    if (NGOTO > 0)
		    {
		        SuperElementResults nodRecData = SuperElementRecordReader.SetSuperElementResults(m_recordAdministrator,
		                                                                                         superElementReference,
		                                                                                         "RVNODREA", NGOTO);
		        resultNode.SetNodalReactionForces(nodRecData);
		    }
		    return resultNode;
		}

		/// <summary>
		/// The handler is built from the ListOfContents of the most recent Contents call made
		/// before the first GetElement, so Contents should run first.
		/// </summary>
		ResultElement IBasicSIFTool.GetElement(int superElementReference, int elementNumber)
		{
			if (m_anElementHandler==null)
				m_anElementHandler = new ElementHandler(m_aListOfContents);
			return m_anElementHandler.GetElement(superElementReference, elementNumber);	
		}	

		ElementResult IBasicSIFTool.GetElementResult(int superElementReference, ExternalResultData externalResultData, int elementNumber)
		{
			// Selects the superelement before the private overload reads its cards.
			SIFToolLowerCase.csel73(ref superElementReference);
			
			return GetElementResult(superElementReference, externalResultData, elementNumber);
		}		
		
		/// <summary>
		/// Reads RVSTRESS, RVSTRAIN and RVFORCES in that order for (internal result case, internal
		/// element). The result-point definition is read from the first of these that exists and
		/// reused for the others. An element with none of the three cards gives an ElementResult
		/// with only its case and element numbers.
		/// </summary>
		private ElementResult GetElementResult(int superElementReference, ExternalResultData externalResultData, int InternalElementNumber)
		{
			ElementResult anElementResult = new ElementResult(externalResultData.InternalResultCaseNumber, InternalElementNumber);
			bool ComplexFlag=false;
			// Any positive ComplexFlag marks every component set of this element as complex, with
			// both real and imaginary values.
			if (externalResultData.ComplexFlag > 0)
			{
				ComplexFlag = true;
			}

			SuperElementResults sr = GetSuperelementResults(superElementReference, InternalElementNumber, externalResultData, "RVSTRESS");		
			if (sr != null)
			{
				if (!anElementResult.ResultPointDefinitionIsSet)
				{
					ElementResultPointDefinition erpd = GetElementResultPointDefinition(superElementReference, InternalElementNumber, sr);
					anElementResult.SetResultPointDefinition(erpd);	
				}
				ElementComponents ec = GetElementStresses(ref superElementReference, anElementResult.ResultPointDefinition.NumberOfResultPoints, ref sr, ComplexFlag);
				anElementResult.SetElementStresses(ec);				
			}

			sr = GetSuperelementResults(superElementReference, InternalElementNumber, externalResultData, "RVSTRAIN");
			if (sr != null)
			{
				if (!anElementResult.ResultPointDefinitionIsSet)
				{
					ElementResultPointDefinition erpd = GetElementResultPointDefinition(superElementReference, InternalElementNumber, sr);
					anElementResult.SetResultPointDefinition(erpd);
				}
				ElementComponents ec = GetElementStrains(superElementReference, anElementResult.ResultPointDefinition.NumberOfResultPoints, sr, ComplexFlag);
				anElementResult.SetElementStrains(ec);				
			}

			sr = GetSuperelementResults(superElementReference, InternalElementNumber, externalResultData, "RVFORCES");
			if (sr != null)
			{
				if (!anElementResult.ResultPointDefinitionIsSet)
				{
					ElementResultPointDefinition erpd = GetElementResultPointDefinition(superElementReference, InternalElementNumber, sr);
					anElementResult.SetResultPointDefinition(erpd);
					
				}				
				ElementComponents ec = GetElementForces(superElementReference, anElementResult.ResultPointDefinition.NumberOfResultPoints, sr, ComplexFlag);
				anElementResult.SetElementForces(ec);
			}
			return anElementResult;	
		}

		/// <summary>
		/// Returns null when gres73 finds no record for the card under (internal result case,
		/// element), and the callers skip that card.
		/// </summary>
		private SuperElementResults GetSuperelementResults(int superElementReference, int InternalElementNumber, ExternalResultData externalResultData, string card)
		{
			SuperElementResults NGOTOresults = null;
			int NGOTO = 0;
			int NREF;
			int[] NPTR = new int[3];
            NPTR[0] = externalResultData.InternalResultCaseNumber;
            NPTR[1] = InternalElementNumber;
            NREF = 2;
			SIFToolLowerCase.gres73(m_recordAdministrator, card, NPTR, ref NREF, out NGOTO);
			if (NGOTO > 0)
			{
				NGOTOresults = SuperElementRecordReader.SetSuperElementResults(m_recordAdministrator, superElementReference, card, NGOTO);
			}
			return NGOTOresults;
		}

		/// <summary>
		/// The RDPOINTS record is keyed by ExternalCardRefNo1 taken from the result record itself
		/// plus the element number. Its coordinate reference then selects the cached or newly read
		/// RDIELCOR definition.
		/// </summary>
		private ElementResultPointDefinition GetElementResultPointDefinition(int superElementReference, int InternalElementNumber, SuperElementResults sr)
		{
			BasisRVData rv = new BasisRVData();
			rv.SetData(sr);
			int NGOTO = 0;
			int NREF;
			int[] NPTR = new int[3];
			NPTR[0] = rv.ExternalCardRefNo1;
			NPTR[1] = InternalElementNumber;
			NREF = 2;
			SIFToolLowerCase.gres73(m_recordAdministrator, "RDPOINTS", NPTR, ref NREF, out NGOTO);
			ElementResultPointDefinition erpd = new ElementResultPointDefinition();
			erpd.SetData(SuperElementRecordReader.SetSuperElementResults(m_recordAdministrator, superElementReference, "RDPOINTS", NGOTO));
			InternalElementCoordinateSystemDefinition iecsd = GetInternalElementCoordinateSystemDefintion(new Pair(superElementReference, erpd.InternalElementCoordinateReference), erpd.ExplicitIJKdimensions);
			erpd.InternalCoordinateSystemDefinition = iecsd;
			return erpd;
		}

		private ElementComponents GetElementStresses(ref int superElementReference, int NumberOfResultPoints, ref SuperElementResults sr, bool ComplexFlag)
		{
			RVStress stress = new RVStress();			
			stress.SetData(sr);			
			if (ComplexFlag)
			{
				stress.ItIsComplexData();
			}
			// The component layout comes from the RDSTRESS-type definition referenced by
			// ExternalCardRefNo2 and is cached per superelement. It tells SetMatrixData how to
			// split the record into result points and components.
			stress.ComponentDefinition = GetStressComponentDataTypeDefinition(new Pair(superElementReference, stress.ExternalCardRefNo2));
			List<int> ipKod;
			List<string> citem;
			SortedDictionary<int, List<double>> valueReal;
			SortedDictionary<int, List<double>> valueImag;
			// Fills the point codes, component names and real and imaginary value tables that
			// become the ElementComponents.
			stress.SetMatrixData<RDStress>(NumberOfResultPoints, sr, stress.ComponentDefinition, out ipKod, out citem, out valueReal, out valueImag);
			ElementComponents ec = new ElementComponents(ipKod, citem, valueReal, valueImag);
			return ec;			
		}

		private ElementComponents GetElementStrains(int superElementReference, int NumberOfResultPoints, SuperElementResults sr, bool ComplexFlag)
		{
			RVStrain strain = new RVStrain();	
			strain.SetData(sr);
			if (ComplexFlag)
			{
				strain.ItIsComplexData();
			}
			strain.ComponentDefinition = GetStrainComponentDataTypeDefinition(new Pair(superElementReference, strain.ExternalCardRefNo2));
			List<int> ipKod;
			List<string> citem;
			SortedDictionary<int, List<double>> valueReal;
			SortedDictionary<int, List<double>> valueImag;
			strain.SetMatrixData<RDStrain>(NumberOfResultPoints, sr, strain.ComponentDefinition, out ipKod, out citem, out valueReal, out valueImag);
			ElementComponents ec = new ElementComponents(ipKod, citem, valueReal, valueImag);
			return ec;
		}

		private ElementComponents GetElementForces(int superElementReference, int NumberOfResultPoints, SuperElementResults sr, bool ComplexFlag)
		{
			RVForces forces = new RVForces();
			forces.SetData(sr);
			if (ComplexFlag)
			{
				forces.ItIsComplexData();
			}
			forces.ComponentDefinition = GetForcesComponentDataTypeDefinition(new Pair(superElementReference, forces.ExternalCardRefNo2));
			List<int> ipKod;
			List<string> citem;
			SortedDictionary<int, List<double>> valueReal;
			SortedDictionary<int, List<double>> valueImag;
			forces.SetMatrixData<RDForces>(NumberOfResultPoints, sr, forces.ComponentDefinition, out ipKod, out citem, out valueReal, out valueImag);
			ElementComponents ec = new ElementComponents(ipKod, citem, valueReal, valueImag);
			return ec;
		}

		/// <summary>
		/// Lazily creates the cache, then reads RDIELCOR keyed only by the coordinate reference
		/// (p.Second). The superelement (p.First) is used when reading the record and as part of
		/// the key. Because the cache key has no IJK dimensions, the list given on the first read
		/// is the one kept for that pair.
		/// </summary>
		private InternalElementCoordinateSystemDefinition GetInternalElementCoordinateSystemDefintion(Pair p, List<int> ExplicitIJKdimensions)
		{
			InternalElementCoordinateSystemDefinition iecsd = null;
			bool isNotThere = false;
			// ContainsKey followed by TryGetValue gives a hit without reading the file; a miss
			// falls through to the read-and-add block.
			if (m_coordinateSystemDefinition != null)
			{
				if (m_coordinateSystemDefinition.ContainsKey(p))
				{
					m_coordinateSystemDefinition.TryGetValue(p, out iecsd);
				}
				else
				{
					isNotThere = true;
				}
			}
			else
			{
				m_coordinateSystemDefinition = new Dictionary<Pair, InternalElementCoordinateSystemDefinition>();
				isNotThere = true;
			}
			if (isNotThere)
			{
				int NGOTO = 0;
				int NREF;
				int[] NPTR = new int[3];
				NPTR[0] = p.Second;
				NREF = 1;
				SIFToolLowerCase.gres73(m_recordAdministrator, "RDIELCOR", NPTR, ref NREF, out NGOTO);
				iecsd = new InternalElementCoordinateSystemDefinition(ExplicitIJKdimensions);
				iecsd.SetData(SuperElementRecordReader.SetSuperElementResults(m_recordAdministrator, p.First, "RDIELCOR", NGOTO));
				m_coordinateSystemDefinition.Add(p, iecsd);
			}
			return iecsd;
		}

		/// <summary>
		/// Same caching pattern as the coordinate systems: the first request for a (superelement,
		/// reference) pair reads the definition, and later requests return the stored object.
		/// </summary>
		private ComponentDataTypeDefinition<RDStress> GetStressComponentDataTypeDefinition(Pair p)
		{
			ComponentDataTypeDefinition<RDStress> cdtd = null;
			bool isNotThere = false;
			if (m_StressComponentDataTypeDefinition != null)
			{
				if (m_StressComponentDataTypeDefinition.ContainsKey(p))
				{
					m_StressComponentDataTypeDefinition.TryGetValue(p, out cdtd);
				}
				else
				{
					isNotThere = true;
				}
			}
			else
			{
				m_StressComponentDataTypeDefinition = new Dictionary<Pair, ComponentDataTypeDefinition<RDStress>>();
				isNotThere = true;
			}
			if (isNotThere)
			{
				cdtd = ReadComponentDataTypeDefinition<RDStress>(p);
				m_StressComponentDataTypeDefinition.Add(p, cdtd);
			}
			return cdtd;
		}

		private ComponentDataTypeDefinition<RDStrain> GetStrainComponentDataTypeDefinition(Pair p)
		{
			ComponentDataTypeDefinition<RDStrain> cdtd = null;
			bool isNotThere = false;
			if (m_StrainComponentDataTypeDefinition != null)
			{
				if (m_StrainComponentDataTypeDefinition.ContainsKey(p))
				{
					m_StrainComponentDataTypeDefinition.TryGetValue(p, out cdtd);
				}
				else
				{
					isNotThere = true;
				}
			}
			else
			{
				m_StrainComponentDataTypeDefinition = new Dictionary<Pair, ComponentDataTypeDefinition<RDStrain>>();
				isNotThere = true;
			}
			if (isNotThere)
			{
				cdtd = ReadComponentDataTypeDefinition<RDStrain>(p);
				m_StrainComponentDataTypeDefinition.Add(p, cdtd);
			}
			return cdtd;
		}

		private ComponentDataTypeDefinition<RDForces> GetForcesComponentDataTypeDefinition(Pair p)
		{
			ComponentDataTypeDefinition<RDForces> cdtd = null;
			bool isNotThere = false;
			if (m_ForcesComponentDataTypeDefinition != null)
			{
				if (m_ForcesComponentDataTypeDefinition.ContainsKey(p))
				{
					m_ForcesComponentDataTypeDefinition.TryGetValue(p, out cdtd);
				}
				else
				{
					isNotThere = true;
				}
			}
			else
			{
				m_ForcesComponentDataTypeDefinition = new Dictionary<Pair, ComponentDataTypeDefinition<RDForces>>();
				isNotThere = true;
			}
			if (isNotThere)
			{
				cdtd = ReadComponentDataTypeDefinition<RDForces>(p);
				m_ForcesComponentDataTypeDefinition.Add(p, cdtd);
			}
			return cdtd;
		}

		private ComponentDataTypeDefinition<RDElnFor> GetElementNodalForcesComponentDataTypeDefinition(Pair p)
		{
			ComponentDataTypeDefinition<RDElnFor> cdtd = null;
			bool isNotThere = false;
			if (m_ElementNodalForcesComponentDataTypeDefinition != null)
			{
				if (m_ElementNodalForcesComponentDataTypeDefinition.ContainsKey(p))
				{
					m_ElementNodalForcesComponentDataTypeDefinition.TryGetValue(p, out cdtd);
				}
				else
				{
					isNotThere = true;
				}
			}
			else
			{
				m_ElementNodalForcesComponentDataTypeDefinition = new Dictionary<Pair, ComponentDataTypeDefinition<RDElnFor>>();
				isNotThere = true;
			}
			if (isNotThere)
			{
				cdtd = ReadComponentDataTypeDefinition<RDElnFor>(p);
				m_ElementNodalForcesComponentDataTypeDefinition.Add(p, cdtd);
			}
			return cdtd;
		}

		/// <summary>
		/// The card name comes from a new T's Name, so one method serves stress, strain, force and
		/// nodal-force definitions. The record is found by the single key p.Second and read for
		/// superelement p.First.
		/// </summary>
		private ComponentDataTypeDefinition<T> ReadComponentDataTypeDefinition<T>(Pair p) where T : BasisDataType, new()
		{
			T tdf = new T();
			int NGOTO = 0;
			int NREF;
			int[] NPTR = new int[3];
			NPTR[0] = p.Second;
			NREF = 1;
			SIFToolLowerCase.gres73(m_recordAdministrator, tdf.Name, NPTR, ref NREF, out NGOTO);
			ComponentDataTypeDefinition<T> cdtd = new ComponentDataTypeDefinition<T>();
			cdtd.SetData(SuperElementRecordReader.SetSuperElementResults(m_recordAdministrator, p.First, tdf.Name, NGOTO));
			return cdtd;
		}

		/// <summary>
		/// Collects the card for every superelement in contents. Superelements for which
		/// GetSuperelementData returns null are left out, so the outer map may have fewer keys than
		/// contents.
		/// </summary>
		SortedDictionary<int, SortedDictionary<int, T>> IBasicSIFTool.GetData<T>(string card, SortedDictionary<int, SuperElementData> contents)
		{
			SortedDictionary<int, SortedDictionary<int, T>> outerResult = new SortedDictionary<int, SortedDictionary<int, T>>();
			foreach (KeyValuePair<int, SuperElementData> cde in contents)
			{
				SortedDictionary<int, T> innerResult = ListOfSuperElementData.GetSuperelementData<T>(m_recordAdministrator, card, cde.Key, cde.Value);
				if (innerResult != null)
				{
					outerResult.Add(cde.Key, innerResult);
				}
			}
			return outerResult;
		}

		SortedDictionary<int, T> IBasicSIFTool.GetSuperelementData<T>(string card, int superElementReference)
		{
			return ListOfSuperElementData.GetSuperelementData<T>(m_recordAdministrator, card, superElementReference);
		}

		SortedDictionary<int, T> IBasicSIFTool.GetSuperelementData<T>(string card, int superElementReference, SuperElementData content)
		{
			return ListOfSuperElementData.GetSuperelementData<T>(m_recordAdministrator, card, superElementReference, content);
		}

		string IBasicSIFTool.GetResultCaseName(int superElementReference, int resultCase)
		{
			return ResultCaseName.GetResultCaseName(m_recordAdministrator, superElementReference, resultCase);
		}

		/// <summary>
		/// gnrc73 returns the number of GNODE records. Internal node numbers start at 1, so with 3
		/// nodes the loop asks for nodes 1, 2 and 3. Nodes without a GNODE record appear as null
		/// entries, so list positions stay aligned with node numbers.
		/// </summary>
		List<NodeResult> IBasicSIFTool.GetNodeResults(int superElementReference, int resultCase)
		{
			List<NodeResult> resultNodeList = new List<NodeResult>();
			int NREF = 0;
			int[] NPTR = new int[3];
			SIFToolLowerCase.csel73(ref superElementReference);
			int number_of_nodes = 0;
			SIFToolLowerCase.gnrc73("GNODE", NPTR, ref NREF, out number_of_nodes);			
		    for (int internalNodeNumber = 0; internalNodeNumber < number_of_nodes; internalNodeNumber++)
		    {
		        int intNumber = internalNodeNumber + 1;
		        resultNodeList.Add(GetNodeResult(superElementReference, resultCase, intNumber));
		    }
		    return resultNodeList;
		}

		List<List<string>> IBasicSIFTool.GetDate(int superElementReference)
		{
			return DateCard.GetDate(m_recordAdministrator, superElementReference);
		}

		void IBasicSIFTool.InitiateTimingResults()
		{
			theInternalTimingResult = new TimingResults();
		}

		/// <summary>
		/// Needs an earlier InitiateTimingResults, which creates the object being printed.
		/// </summary>
		void IBasicSIFTool.PrintTimingResults(StreamWriter anSW)
		{
			theInternalTimingResult.Print(anSW);
		}
        /// <summary>
        /// Unit number passed by ref to OPEN73 and CLOS73. It starts at -1 and is set to 1 by each
        /// open method.
        /// </summary>
        int m_IMD=-1;

        /// <summary>
        /// Creates the AnalysisModel that receives the forwarded Input and Write calls, then opens
        /// the existing database with status OLD.
        /// </summary>
        void IBuildInterfaceFile.OpenSINDataBase(string prefix, string fileName)
        {
            m_IMD = 1;
            aBuildInterfaceFile = new AnalysisModel(m_IMD, prefix, fileName);
            string extensionIn = ".SIN";
            string statusIn = "OLD";
            OpenSIFDataBase(prefix, fileName, extensionIn, statusIn);
        }

	    /// <summary>
	    /// Same as OpenSINDataBase, but requires an empty new database. The model's ident date is
	    /// set only after the open succeeds.
	    /// </summary>
	    void IBuildInterfaceFile.OpenNewSINDataBase(string prefix, string fileName)
	    {
            m_IMD = 1;
            aBuildInterfaceFile = new AnalysisModel(m_IMD, prefix, fileName);
            string extensionIn = ".SIN";
            string statusIn = "NEW";
	        OpenSIFDataBase(prefix, fileName, extensionIn, statusIn);
	        ((AnalysisModel) aBuildInterfaceFile).SetDummyIdentDate();
	    }

	    void IBuildInterfaceFile.Close()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Target of every IBuildInterfaceFileInternal call. It is set only by the two
        /// OpenSINDataBase methods, so one of them must run before any Input or WriteFEMFile call.
        /// </summary>
        IBuildInterfaceFileInternal aBuildInterfaceFile; 

        void IBuildInterfaceFileInternal.InputNode(INode aNode)
        {
            aBuildInterfaceFile.InputNode(aNode);
        }

        void IBuildInterfaceFileInternal.InputAllNodes(List<INode> nodes)
        {
            aBuildInterfaceFile.InputAllNodes(nodes);
        }

        void IBuildInterfaceFileInternal.InputElement(IElement anElement)
        {
            aBuildInterfaceFile.InputElement(anElement);
        }

        void IBuildInterfaceFileInternal.InputAllElements(List<IElement> elements)
        {
            aBuildInterfaceFile.InputAllElements(elements);
        }

        void IBuildInterfaceFileInternal.AssignMaterialIdentification(List<int> elementSet, int materialIdentification)
        {
            aBuildInterfaceFile.AssignMaterialIdentification(elementSet, materialIdentification);
        }

        void IBuildInterfaceFileInternal.WriteFEMFile()
        {
            aBuildInterfaceFile.WriteFEMFile();
        }
        #endregion	
    }
}
