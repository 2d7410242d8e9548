/*
 * Holds one node's numbering and degree-of-freedom layout, filled either from a GNODE result
 * record or directly through the four-value SetData. The record-based SetData takes the values at
 * indices 1 to 4 of the record data and hands them to the direct overload. That overload also
 * registers the external node number as the object's identification, so containers keyed by
 * identification are keyed by external node number. Until SetData runs, both node numbers are zero
 * and the degree-of-freedom fields hold 6 and 123456.
 */
#region Using directives
using System;
#endregion

namespace GALDALOR.Sesam.Commons.SifTool {
    public class BasisResultNode : BasisData {
        #region Properties.
        public int ExternalNodeNumber {
            get { return this.theExternalNodeNumber; }
        }
        
        public int InternalNodeNumber {
            get { return this.theInternalNodeNumber; }
        }
    
        public int NumberOfDegreesOfFreedom {
            get { return this.theNumberOfDegreesOfFreedom; }
        }
        
        public int OrderOfTheDegreesOfFreedom {
            get { return this.theOrderOfTheDegreesOfFreedom; }
        }        
        #endregion
        
        #region Internals.
        /// <summary>
        /// The card check is a substring test, so any card name containing GNODE is accepted. Index
        /// 0 of the record data is skipped, and indices 1 to 4 map in order to external number,
        /// internal number, degree-of-freedom count and degree-of-freedom order, each cast from
        /// double to int.
        /// </summary>
        internal override void SetData(SuperElementResults sr) {
            // Updated 16.Sep.2010 as GNODE only is created of the primary node. Result order go therefore from 123456.
            if (sr.ResultCard.Contains("GNODE")) {
                SetData((int)sr.ResultData[1], (int)sr.ResultData[2], (int)sr.ResultData[3], (int)sr.ResultData[4]);
            } else {
                throw new ArgumentException("Error from Node::SetData - Wrong card passed should have been GNODE but was " + sr.ResultCard);
            }
        }

        internal void SetInternalNodeNumber(int internalNodeNumber) {
            this.theInternalNodeNumber = internalNodeNumber;
        }
        #endregion

        #region Protected or privates.
        protected void SetExternalNodeNumber(int externalNodeNumber) {
            this.theExternalNodeNumber = externalNodeNumber;
        }

        /// <summary>
        /// Identification is set from the external number here, so the two match after this call;
        /// SetInternalNodeNumber changes only the internal number and leaves the identification
        /// alone.
        /// </summary>
        public void SetData(int externalNodeNumber, int internalNodeNumber, int numberOfDegreesOfFreedom, int orderOfTheDegreesOfFreedom) {
            this.theExternalNodeNumber                      = externalNodeNumber;
            SetIdentification(this.theExternalNodeNumber);
            this.theInternalNodeNumber                      = internalNodeNumber;
            this.theNumberOfDegreesOfFreedom                = numberOfDegreesOfFreedom;
            this.theOrderOfTheDegreesOfFreedom              = orderOfTheDegreesOfFreedom;
        }
        #endregion

        #region Privates.
        private int theExternalNodeNumber;
        private int theInternalNodeNumber;
        private int theNumberOfDegreesOfFreedom             = 6;
        private int theOrderOfTheDegreesOfFreedom           = 123456;
        #endregion
    }
}
