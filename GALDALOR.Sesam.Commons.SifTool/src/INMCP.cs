using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
	/// <summary>
	/// External service interface for access to NMCP data in SIN file
	/// </summary>
	public interface INMCP
	{
		/// <summary>
		/// Superelements available for the NMCP queries below.
		/// </summary>
		List<int> SuperElementReferences { get; }

		List<ExternalResultData> GetResultCaseNames(int superElementReference);

		SortedDictionary<int, int> GetExternal2InternalElementNumberMap(
			int superElementReference);

		ResultElement GetElement(int superElementReference, int elementNumber);

		ElementResult GetElementResult(int superElementReference,
			ExternalResultData externalResultData,
			int elementNumber);

		/// <summary>
		/// Gets a mapping from a superelement external node number to it's internal reference
		/// </summary>
		SortedDictionary<int, int> GetExternal2InternalNodeNumberMap(int superElementReference);

		/// <summary>
		/// Outer key is the superelement reference. Inner key identifies the result case.
		/// </summary>
		SortedDictionary<int, SortedDictionary<int, ExternalResultCase>> ExternalResultCases { get; }

		/// <summary>
		/// Returns the inner dictionary of ExternalResultCases for one superelement.
		/// </summary>
		SortedDictionary<int, ExternalResultCase> GetResultCaseReferences(int superElementReference);

		/// <summary>
		/// Get all the nodes for a given superelement reference taken from the result data
		/// </summary>
		List<NodeResult> GetNodeResults(int superElementReference, int resultCaseReference);
	}
}
