/*
 * Pairs a super element reference with the result cards found for it; ListOfContents stores each
 * present card name with -1 as its count.
 */
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool {
    /// <summary>
    /// Super element reference with the result cards found for it.
    /// </summary>
    public class SuperElementData {
        #region Properties.
        public int SuperElementReference {
            get { return this.theSuperelementReferenceNumber; }
            set { this.theSuperelementReferenceNumber = value; }
        }

        internal Dictionary<string, int> Contents {
            get { return this.ResultCards; }
            set { this.ResultCards = value; }
        }
        #endregion

        #region Privates.
        private int theSuperelementReferenceNumber;
        private Dictionary<string, int> ResultCards;
        #endregion
    }
}
