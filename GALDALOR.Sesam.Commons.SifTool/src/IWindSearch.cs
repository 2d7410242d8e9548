namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    ///  This interface contains a number of methods that allow a user to define constraints within WINDESIGN .  These constraints can then determine whether
    ///  additional constraints/support are required for some member due to localized buckling.
    /// </summary>
    public interface IWindSearch {

        /// <summary>
        /// Given an external node number, this function searches the base for a given node with a response.
        /// </summary>
        /// <param name="externalNodeNumber">external node number</param>
        /// <returns>internal node number</returns>
        int GetInternalNodeNumber(int externalNodeNumber);

        /// <summary>
        /// Given a pointN structure, defined in terms of its coordinates within the model, this function will search for the closest node (with a response),
        /// that is within the SearchRadius parameter of the point.
        /// </summary>
        /// <param name="point">pointN structure defined in terms of its coordinates within the model</param>
        /// <returns>internal node number</returns>
        int GetInternalNodeNumber(ComparablePoint point);

        /// <summary>
        /// Given an external node number, returns a string that contains all node names associated with that node - note, multiple node names
        /// can be associated with one node.
        /// </summary>
        /// <param name="externalNodeNumber">external node number</param>
        /// <returns>a list of string that lists all the node names corresponding to the node</returns>
        string GetNodeName(int externalNodeNumber);

        /// <summary>
        /// Given a search radius, this function will return a string of all node names closest to the node - regardless whether or not a node response
        /// names can consist of multiple node names, that are the same, wind_merge's call to GetNodeNameByPoint(point) may get the same node name several times.
        /// This is okay since it's meant only used for logging purposes and its the user's responsibility to validate for uniqueness. 
        /// </summary>
        /// <param name="point">pointN structure defined in terms of its coordinates wihtin the model</param>
        /// <returns>a list of strings</returns>
        string GetNodeName(ComparablePoint point);
    }
}
