#region user namespaces

using System.Collections.Generic;
using System.IO;

#endregion user namespaces

namespace GALDALOR.Sesam.Commons.SifTool
{
	public interface IBasicSIFTool
	{
		/// <summary>
		/// Opens a file built from prefix, filename and extension. status takes values such as
		/// SIFToolConstants.Old or New.
		/// </summary>
		void Open(string prefix, string filename, string extension, string status);

		void Close();

		///<summary>
		/// Close message files!
		///</summary>
		void CloseMessageFile();

		///<summary>
		/// Returns a collection of all superelements found on the .SIN file. For each superelement, the contents
		/// of the .SIN file for the superelement is also available. 
		///</summary>
		///<returns>A SortedDictionary which key is the superelement number and the value is a SuperElementData. </returns>
		SortedDictionary<int, SuperElementData> Contents();

		/// <summary>
		/// Gets a list of external result cases and their names. The load names are taken from either load cases
		/// or combined load cases. Each superelement maintains its own unique list of external result cases.
		/// </summary>
		List<ExternalResultData> GetResultCaseNames(int superElementReference);

		///<summary>
		/// Returns the contents of a given superelement
		///</summary>
		Dictionary<string, List<SuperElementResults>> Results(SuperElementData superElementData);

		///<summary>
		/// Returns the content of a superelement with a given reference e.g. given by the user (ihref)
		///</summary>
		List<SuperElementResults> CardResult(string card, int ihref);

		/// <summary>
		/// Returns, from the contents of this superelement, all set names 
		/// </summary>
		SortedDictionary<string, TextSet> GetSetRelationShips(int superElementReference);

		/// <summary>
		/// For a given superelement, gets a mapping of external to internal element numbers
		/// </summary>
		SortedDictionary<int, int> GetInternal2ExternalElementNumberMap(
			int superElementReference);

		/// <summary>
		/// For a given superelement, gets a mapping of external to internal element numbers
		/// </summary>
		SortedDictionary<int, int> GetExternal2InternalElementNumberMap(
			int superElementReference);

		/// <summary>
		/// Node-number counterpart of the element mapping for the same superelement.
		/// </summary>
		SortedDictionary<int, int> GetInternal2ExternalNodeNumberMap(int superElementReference);
						
		SortedDictionary<int, int> GetExternal2InternalNodeNumberMap(int superElementReference);

		/// <summary>
		/// elementNumber is passed through as given. The mapping methods above translate between
		/// external and internal numbers.
		/// </summary>
		ResultElement GetElement(int superElementReference, int elementNumber);

		ElementResult GetElementResult(int superElementReference,
			ExternalResultData externalResultData,
			int elementNumber);

		/// <summary>
		/// Returns whether a target node set was built from the two points, direction and
		/// tolerance.
		/// </summary>
		bool BuildTargetNodeSet(int superElementReference, ComparablePoint p1, ComparablePoint p2,
			ComparableVector direction, double tol);

		string GetResultCaseName(int superElementReference, int resultCase);

		/// <summary>
		/// The result comes back through dist rather than a return value.
		/// </summary>
		void GetDeflections(int superElementReference,
			ExternalResultData externalResultData, ComparableVector direction, out double dist);

		/// <summary>
		/// Initiates timing results
		/// </summary>
		void InitiateTimingResults();

		/// <summary>
		/// Prints timing results to the given stream writer object
		/// </summary>
		/// <param name="anSW">a given stream writer object</param>
		void PrintTimingResults(StreamWriter anSW);

		/// <summary>
		/// Outer key is the superelement. Inner dictionaries hold card data of type T taken from
		/// the given contents.
		/// </summary>
		SortedDictionary<int, SortedDictionary<int, T>> GetData<T>(string card,
			SortedDictionary<int, SuperElementData> contents) where T : BasisData, new();

		SortedDictionary<int, T> GetSuperelementData<T>(string card, int superElementReference)
			where T : BasisData, new();

		/// <summary>
		/// Overload that reads from a supplied SuperElementData instead of looking it up by
		/// reference.
		/// </summary>
		SortedDictionary<int, T> GetSuperelementData<T>(string card, int superElementReference,
			SuperElementData content) where T : BasisData, new();

		/// <summary>
		/// resultCase selects the result case whose node results are returned.
		/// </summary>
		List<NodeResult> GetNodeResults(int superElementReference, int resultCase);

        List<List<string>> GetDate(int superElementReference);
	}
}
