/*
 * ResultElement carries the model data for one element. Internal setters fill it and public
 * properties read it back. ElementResult holds the results for one result case and one internal
 * element number: a point definition plus optional stress, strain and force components attached
 * through internal setters. Each Print method writes to a StreamWriter only the parts that are
 * present and does nothing when the writer is null.
 */
using System.Collections.Generic;
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    ///     The result element.
    /// </summary>
    public class ResultElement : BasisData
    {
        /// <summary>
        /// The four public number properties dereference this field without a null check, so they
        /// throw if it was never set. Print alone checks it for null.
        /// </summary>
        private gElmnt1 basicElementData;
        private gElref1 additionalElementData;
        private SuperElementResults materialData;
        private List<SuperElementResults> sectionData;
        private List<SuperElementResults> beamSectionData;

        /// <summary>
        /// Each setter replaces the held value as given, and nothing here checks it for null.
        /// </summary>
        internal void SetBasicElementData(gElmnt1 basicElementData) { this.basicElementData = basicElementData; }
        internal void SetAdditionalElementData(gElref1 additionalElementData) { this.additionalElementData = additionalElementData; }
        internal void setMaterialData(SuperElementResults materialData) { this.materialData = materialData; }

        internal void setSectionData(List<SuperElementResults> sectionData) { this.sectionData = sectionData; }
        internal void setBeamSectionData(List<SuperElementResults> beamSectionData) { this.beamSectionData = beamSectionData; }

        /// <summary>
        ///     Gets ExternalElementNumber.
        /// </summary>
        public int ExternalElementNumber { get { return basicElementData.ExternalElementNumber; } }

        /// <summary>
        ///     Gets InternalElementNumber.
        /// </summary>
        public int InternalElementNumber { get { return basicElementData.InternalElementNumber; } }

        /// <summary>
        ///     Gets ElementTypeNumber.
        /// </summary>
        public int ElementTypeNumber { get { return basicElementData.ElementTypeNumber; } }

        /// <summary>
        ///     Gets AdditionalDataNumber.
        /// </summary>
        public int AdditionalDataNumber { get { return basicElementData.AdditionalDataNumber; } }

        /// <summary>
        /// These properties return whatever the matching setter last stored, or null if it was
        /// never called.
        /// </summary>
        internal SuperElementResults MaterialData { get { return materialData; } }

        internal List<SuperElementResults> SectionData { get { return sectionData; } }

        internal List<SuperElementResults> BeamSectionData { get { return beamSectionData; } }

        /// <summary>
        ///     The print.
        /// </summary>
        /// <param name="anSW">
        ///     The an sw.
        /// </param>
        public void Print(StreamWriter anSW)
        {
            // A null writer produces no output.
            if (anSW != null)
            {
                if (this.basicElementData != null)
                {
                    anSW.WriteLine(" ");
                    anSW.WriteLine("External element number                        = " + this.basicElementData.ExternalElementNumber);
                    anSW.WriteLine("Internal element number                        = " + this.basicElementData.InternalElementNumber);
                    anSW.WriteLine("Element type number                            = " + this.basicElementData.ElementTypeNumber);
                    anSW.WriteLine("Additional information related to element type = " + this.basicElementData.AdditionalDataNumber);
                }
                else
                {
                    // Written instead of the element numbers when no basic element data has been
                    // set.
                    anSW.WriteLine("No nodes connected to the element?");
                }
            }
        }
    }

    /// <summary>
    ///     The element result.
    /// </summary>
    public class ElementResult
    {
        /// <summary>
        /// Result case reference, returned by ResultCaseReferenceNumber.
        /// </summary>
        private int ires;
        private int iielno;
        private ElementResultPointDefinition elementResultPointDefinition;
        /// <summary>
        /// Becomes true on any call to SetResultPointDefinition, even one that passes null, and is
        /// never reset.
        /// </summary>
        private bool elementResultPointDefinitionIsSet;
        private ElementComponents elementStresses;
        private ElementComponents elementStrains;
        private ElementComponents elementForces;

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementResult"/> class.
        /// </summary>
        /// <param name="ir">
        /// The ir.
        /// </param>
        /// <param name="internalElementNumber">
        /// The iielno.
        /// </param>
        public ElementResult(int ir, int internalElementNumber)
        {
            // Both numbers are fixed at construction, since the setter that assigns them is
            // private.
            this.SetElementNumberAndResultCaseID(ir, internalElementNumber);
        }

        private void SetElementNumberAndResultCaseID(int ir, int internalElementNumber)
        {
            this.ires = ir;
            this.iielno = internalElementNumber;
        }

        /// <summary>
        /// Stores the definition and raises the flag together, so the flag records that the call
        /// happened rather than whether the value is non-null.
        /// </summary>
        internal void SetResultPointDefinition(ElementResultPointDefinition erpd)
        {
            this.elementResultPointDefinition = erpd;
            this.elementResultPointDefinitionIsSet = true;
        }

        /// <summary>
        /// Any component set may stay null, and PrintResults then skips it.
        /// </summary>
        internal void SetElementStresses(ElementComponents es) { this.elementStresses = es; }

        internal void SetElementStrains(ElementComponents es) { this.elementStrains = es; }
        
        internal void SetElementForces(ElementComponents es) { this.elementForces = es; }

        /// <summary>
        /// The print results.
        /// </summary>
        /// <param name="anSW">
        /// The an sw.
        /// </param>
        public void PrintResults(StreamWriter anSW)
        {

            // Output order is point definition, stresses, strains, forces. Each section prints
            // only when its object is non-null.
            if (anSW != null)
            {
                // This checks the object itself rather than ResultPointDefinitionIsSet, and no
                // heading line is written for it.
                if (this.elementResultPointDefinition != null)
                {
                    this.elementResultPointDefinition.Print(anSW);
                }

                // The three component sections each write a heading line before delegating to
                // ElementComponents.Print.
                if (this.elementStresses != null)
                {
                    anSW.WriteLine("Element stresses");
                    elementStresses.Print(anSW);
                }

                if (this.elementStrains != null)
                {
                    anSW.WriteLine("Element strains");
                    this.elementStrains.Print(anSW);
                }

                if (this.elementForces != null)
                {
                    anSW.WriteLine("Element forces");
                    this.elementForces.Print(anSW);
                }
            }
        }

        /// <summary>
        /// Gets ResultPointDefinition.
        /// </summary>
        internal ElementResultPointDefinition ResultPointDefinition { get { return this.elementResultPointDefinition; } }

        /// <summary>
        /// Gets a value indicating whether ResultPointDefinitionIsSet.
        /// </summary>
        public bool ResultPointDefinitionIsSet { get { return this.elementResultPointDefinitionIsSet; } }

        /// <summary>
        /// Gets ElementStressComponents.
        /// </summary>
        public ElementComponents ElementStressComponents { get { return this.elementStresses; } }

        /// <summary>
        /// Gets ElementStrainComponents.
        /// </summary>
        public ElementComponents ElementStrainComponents { get { return this.elementStrains; } }

        /// <summary>
        /// Gets ElementForceComponents.
        /// </summary>
        public ElementComponents ElementForceComponents { get { return this.elementForces; } }

        /// <summary>
        /// Gets ResultCaseReferenceNumber.
        /// </summary>
        public int ResultCaseReferenceNumber { get { return this.ires; } }

        /// <summary>
        /// Gets InternalElementNumber.
        /// </summary>
        public int InternalElementNumber { get { return this.iielno; } }
    }
}
