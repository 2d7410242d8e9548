/*
 * Builds and queries lookup tables for the current superelement: external to internal node
 * numbers, coordinates to internal node numbers, and node names keyed by external and by internal
 * number. The three public Create methods must run before the matching lookups. Each clears its
 * NotCreated flag only when the builder returns a map. The internal-to-external map is built
 * lazily on the first name lookup by point. Missing keys fall back to 0, to the nearest stored
 * point, or to the node number as text.
 */
namespace GALDALOR.Sesam.Commons.SifTool
{
    using System.Collections.Generic;

    internal class InternalExternalNodeMaps
    {
        /// <summary>
        /// Unlike the public flags, this one is cleared as soon as BuildMap0 has run, whatever it
        /// returns, so the lazy build happens at most once.
        /// </summary>
        private bool _internalNodeMapIsNotCreated;
        private SortedDictionary<int, int> _externalInternalNodeMap;
        private SortedDictionary<int, int> _internalExternalNodeMap;
        /// <summary>
        /// Exact lookups depend on how ComparablePoint keys compare; points with no exact match are
        /// resolved by GetClosestPoint.
        /// </summary>
        private SortedDictionary<ComparablePoint, int> _pointToInternalNodeMap;
        private SortedDictionary<int, string> _externalNodeToNameMap;
        private SortedDictionary<int, string> _internalNodeToNameMap;

        public InternalExternalNodeMaps()
        {
            this.PointMapIsNotCreated = true;
            this.ExternalNodeMapIsNotCreated = true;
            this._internalNodeMapIsNotCreated = true;
            this.NodeToNameMapsAreNotCreated = true;
        }

        public bool PointMapIsNotCreated { get; private set; }

        public bool ExternalNodeMapIsNotCreated { get; private set; }

        public bool NodeToNameMapsAreNotCreated { get; private set; }

        public void CreateNodeMap()
        {
            AdministrateDataRecord r = new AdministrateDataRecord();

            // The SuperElementId is set to current
            int SEID = SIFToolStaticHelpers.SuperElementId();

            // True here and false in CreateInternalExternalNodeMap are the only difference between
            // the two BuildMap0 calls that fill the two number maps.
            this._externalInternalNodeMap = NumberMaps.BuildMap0(r, true, "GNODE", ref SEID);
            if (this._externalInternalNodeMap != null)
            {
                this.ExternalNodeMapIsNotCreated = false;
            }
        }

        public void CreatePointMap()
        {
            AdministrateDataRecord r = new AdministrateDataRecord();

            // The SuperElementId is set to current
            int SEID = SIFToolStaticHelpers.SuperElementId();

            this._pointToInternalNodeMap = PointNumberMaps.BuildMap(r, "GCOORD", ref SEID);
            if (this._pointToInternalNodeMap != null)
            {
                this.PointMapIsNotCreated = false;
            }
        }

        public void CreateNameMap()
        {
            AdministrateDataRecord r = new AdministrateDataRecord();

            // The SuperElementId is set to current
            int SEID = SIFToolStaticHelpers.SuperElementId();


            this._externalNodeToNameMap = null;
            this._internalNodeToNameMap = null;
            // Both maps arrive through out parameters, and the flag clears only when both are
            // non-null.
            NameNumberMaps.BuildNameMap(r, ref SEID, out _externalNodeToNameMap, out _internalNodeToNameMap);
            if (this._externalNodeToNameMap != null &&
                this._internalNodeToNameMap != null)
            {
                this.NodeToNameMapsAreNotCreated = false;
            }
        }

        public int GetInternalNodeNumberFromExternalNodeNumber(int externalNodeNumber)
        {
            int internalNodeNumber = 0; 
            // A missing key leaves the default 0, so unknown external numbers map to 0;
            // CreateNodeMap must have run first, because the map is used without a null check.
            this._externalInternalNodeMap.TryGetValue(externalNodeNumber, out internalNodeNumber);
            return internalNodeNumber;
        }

        public int GetInternalNodeNumberFromPoint(ComparablePoint point)
        {
            int internalNumber = 0;
            // On a miss the nearest stored point's internal number is used, so any non-empty map
            // yields some node, while an empty map yields 0.
            if( !this._pointToInternalNodeMap.TryGetValue(point, out internalNumber))
            {
                internalNumber = GetClosestPoint(point);
            }
            return internalNumber;
        }

        /// <summary>
        /// Falls back to the number as text when the name map is null, empty or lacks the key; for
        /// example, 42 gives "42".
        /// </summary>
        public string GetNodeNameFromExternalNodeNumber(int externalNodeNumber)
        {
            if( this._externalNodeToNameMap != null &&
                this._externalNodeToNameMap.Count > 0)
            {
                string nodeName = string.Empty;
                if (this._externalNodeToNameMap.TryGetValue(externalNodeNumber, out nodeName))
                {
                    return nodeName;
                }
                return externalNodeNumber.ToString();
            }
            return externalNodeNumber.ToString();
        }

        /// <summary>
        /// Resolves the point to an internal node, using the nearest one if there is no exact
        /// match, then prefers its stored name and otherwise returns the external number translated
        /// from it.
        /// </summary>
        public string GetNodeNameFromPoint(ComparablePoint point)
        {
            int iN = GetInternalNodeNumberFromPoint(point);

            if( this._internalNodeToNameMap != null && 
                this._internalNodeToNameMap.Count > 0 )
            {
                string nodeName = string.Empty;
                if (this._internalNodeToNameMap.TryGetValue(iN, out nodeName))
                {
                    return nodeName;
                }
                return GetNodeNameFromInternalNodeNumber( iN );
            }
            return GetNodeNameFromInternalNodeNumber(iN);
        }

        private string GetNodeNameFromInternalNodeNumber(int internalNodeNumber)
        {
            if (this._internalNodeMapIsNotCreated)
            {
                CreateInternalExternalNodeMap();
            }
            int nodeName = 0;

            // An internal number absent from the map leaves 0, so the result is "0".
            this._internalExternalNodeMap.TryGetValue(internalNodeNumber, out nodeName);
            return nodeName.ToString();
        }

        private void CreateInternalExternalNodeMap()
        {
            AdministrateDataRecord r = new AdministrateDataRecord();

            // The SuperElementId is set to current
            int SEID = SIFToolStaticHelpers.SuperElementId();

            this._internalExternalNodeMap = NumberMaps.BuildMap0(r, false, "GNODE", ref SEID);
            this._internalNodeMapIsNotCreated = false;
        }

        /// <summary>
        /// Scans every stored point and keeps the smallest DistanceToPoint. A tie keeps the earlier
        /// entry in key order, because only a strictly smaller gap replaces it. Returns 0 when the
        /// map is empty.
        /// </summary>
        private int GetClosestPoint(ComparablePoint point)
        {
            int foundInternalPointNumber = 0;

            int index = 0;
            double mingap = 0.0;
            foreach (var mappedPoint in this._pointToInternalNodeMap)
            {
                // The first entry seeds the minimum, so no sentinel distance is needed.
                if (index == 0)
                {
                    mingap = point.DistanceToPoint(mappedPoint.Key);
                    foundInternalPointNumber = mappedPoint.Value;
                    index++;
                }
                else
                {
                    double gap = point.DistanceToPoint(mappedPoint.Key);
                    if (gap < mingap)
                    {
                        mingap = gap;
                        foundInternalPointNumber = mappedPoint.Value;
                    }
                }
            }
            return foundInternalPointNumber;
        }
    }
}
