/*
 * Holds the identification cards read from a SIF file: node degree-of-freedom transformations,
 * transformation matrices, element node lists and element references. Each card class overrides
 * Name with its card name and checks that name against the incoming card in SetData. SetData then
 * reads the card's values from ResultData by position, where index 0 holds the card length.
 * Subclasses copy their identifying number into the shared id field, which ID exposes. Only
 * gElref1 needs state before SetData: its node count must come through the constructor, usually
 * taken from the matching gElmnt1.
 */
using System;
using System.Collections.Generic;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Base class for all data cards returned from SIF file as result of a SIF command.
    /// </summary>
    internal class gBasisData
    {
        /// <summary>
        /// Filled in by each subclass's SetData, or by the gElmnt1(int) constructor, so ID stays 0
        /// until one of them runs.
        /// </summary>
        protected int id;

        internal gBasisData()
        {
        }

        internal int ID { get { return id; } }
        /// <summary>
        /// The base returns null, so each concrete card class overrides this with the card name it
        /// accepts.
        /// </summary>
        internal virtual String Name { get { return null; } }
        /// <summary>
        /// The base does nothing; subclasses parse ResultData and throw ArgumentException when
        /// ResultCard does not contain their Name.
        /// </summary>
        internal virtual void SetData(SuperElementResults sr) { }
    }

    /// <summary>
    /// Class representing the BNDOF data defined for each structure element. Structure and description from SIFTOOL.COM TDP9511
    /// </summary>
    internal class bNdof : gBasisData
    {
        private int nodeno, transnod, transnor;

        internal override string Name
        {
            get { return "BNDOF"; }
        }

        /// <summary>
        /// ResultData[0] is the card length, so trailing fields are read only when the card holds
        /// them. For example, length 3 reads transnod from index 2 but leaves transnor at 0.
        /// </summary>
        internal override void SetData(SuperElementResults sr)
        {
            if (sr.ResultCard.Contains(Name))
            {
                int length = (int)sr.ResultData[0];
                nodeno = (int)sr.ResultData[1];
                id = nodeno;
                if (length > 2)
                    transnod = (int)sr.ResultData[2];
                if (length > 3)
                    transnor = (int)sr.ResultData[3];
            }
            else
            {
                throw new ArgumentException("Error from bNdof::SetData - Wrong card passed should have been " + Name + " but was " + sr.ResultCard);
            }
        }

        internal int CoordinateSystemReferenceNumberForDisplacement
        {
            get { return transnod; }
        }

        internal int CoordinateSystemReferenceNumberForRotation
        {
            get { return transnor; }
        }

        /// <summary>
        /// Zero or negative means no displacement transformation. This includes the default 0 when
        /// the card was too short to hold the field.
        /// </summary>
        internal bool ExistsDisplacementTransformation
        {
            get
            {
                if (transnod > 0) return true;
                else return false;
            }
        }

        internal bool ExistsRotationalTransformation
        {
            get
            {
                if (transnor > 0) return true;
                else return false;
            }
        }
    }

    /// <summary>
    /// Class representing the BNTRCOS data defined for each transformation. Structure and description from SIFTOOL.COM TDP9511
    /// </summary>
    internal class bNtrcos : gBasisData
    {
        private int transno;
        private double[] transformation;

        internal override string Name
        {
            get { return "BNTRCOS"; }
        }

        /// <summary>
        /// Stores every value after the transformation number. For example, length 11 gives 9
        /// values copied from ResultData[2] through ResultData[10].
        /// </summary>
        internal override void SetData(SuperElementResults sr)
        {
            if (sr.ResultCard.Contains(Name))
            {
                int length = (int)sr.ResultData[0];
                transno = (int)sr.ResultData[1];
                transformation = new double[length - 2];
                // The counter is pre-incremented, so the first value copied is ResultData[2].
                int counter = 1;
                for (int i = 0; i < length - 2; i++)
                    transformation[i] = sr.ResultData[++counter];
            }
            else
            {
                throw new ArgumentException("Error from bNtrcos::SetData - Wrong card passed should have been " + Name + " but was " + sr.ResultCard);
            }
        }

        internal double[] Transformation
        {
            get { return transformation; }
        }
    }

    /// <summary>
    /// Class representing the GELMNT1 data defined for each structure element. Structure and description from SIFTOOL.COM TDP9511
    /// </summary>
    internal class gElmnt1 : gBasisData
    {
        private int elnox, internalElementNumber, eltyp, eltyad, numberOfNodes;
        private List<int> elementNodes;

        internal gElmnt1() { }
        internal gElmnt1(int id) { this.id = id; }

        internal override string Name
        {
            get { return "GELMNT1"; }
        }

        /// <summary>
        /// The node list starts at index 5, after the card length, external number, internal
        /// number, type and additional data number.
        /// </summary>
        internal override void SetData(SuperElementResults sr)
        {
            if (sr.ResultCard.Contains(Name))
            {
                int length = (int)sr.ResultData[0];
                elnox = (int)sr.ResultData[1];
                id = elnox;
                internalElementNumber = (int)sr.ResultData[2];
                eltyp = (int)sr.ResultData[3];
                eltyad = (int)sr.ResultData[4];
                // This first estimate counts every slot, including unused ones; it is replaced
                // below by the number of positive node numbers kept.
                numberOfNodes = length - 5;
                elementNodes = new List<int>();
                for (int i = 5; i < length; i++)
                {
                    int nodeno = (int)sr.ResultData[i];
                    // Node numbers of zero or below are dropped. For example, length 9 with slots
                    // 4, 7, 0 and 12 keeps three nodes.
                    if (nodeno > 0) elementNodes.Add(nodeno);
                }
                elementNodes.TrimExcess();
                numberOfNodes = elementNodes.Count;
            }
            else
            {
                throw new ArgumentException("Error from gElmnt1::SetData - Wrong card passed should have been " + Name + " but was " + sr.ResultCard);
            }
        }

        /// <summary>
        /// The external element number
        /// </summary>
        internal int ExternalElementNumber
        {
            get { return elnox; }
        }

        internal int InternalElementNumber
        {
            get { return internalElementNumber; }
        }

        /// <summary>
        /// The element type number
        /// </summary>
        internal int ElementTypeNumber
        {
            get { return eltyp; }
        }

        internal int AdditionalDataNumber
        {
            get { return eltyad; }
        }

        internal int NumberOfNodes
        {
            get { return numberOfNodes; }
        }

        internal List<int> ElementNodes
        {
            get { return elementNodes; }
        }
    }

    /// <summary>
    /// Class representing the GELREF1 data defined for each structure element. Structure and description from SIFTOOL.COM TDP9511
    /// </summary>
    internal class gElref1 : gBasisData
    {
        /// <summary>
        /// Fields 1 to 12 are fixed. A negative reference number means per-node values follow the
        /// fixed fields; zero means none, and a positive value applies to the whole element.
        /// </summary>
        internal int internalElementNumber;
        private int matno, addno, intno, mintno, strano, streno, strepono, geono, fixno, eccno, transno, numberOfNodes;
        private List<int> geonoInfo, fixnoInfo, eccnoInfo, transnoInfo;

        internal gElref1() { }
        /// <summary>
        /// The node count must be supplied here before SetData, because it sets how many values
        /// each per-node block reads. With the parameterless constructor it stays 0, and any
        /// per-node list is empty.
        /// </summary>
        internal gElref1(int numberOfNodes) { this.numberOfNodes = numberOfNodes; }

        internal override string Name
        {
            get { return "GELREF1"; }
        }

        internal override void SetData(SuperElementResults sr)
        {
            if (sr.ResultCard.Contains(Name))
            {
                int length = (int)sr.ResultData[0];
                internalElementNumber = (int)sr.ResultData[1];
                matno = (int)sr.ResultData[2];
                addno = (int)sr.ResultData[3];
                intno = (int)sr.ResultData[4];
                mintno = (int)sr.ResultData[5];
                strano = (int)sr.ResultData[6];
                streno = (int)sr.ResultData[7];
                strepono = (int)sr.ResultData[8];
                geono = (int)sr.ResultData[9];
                fixno = (int)sr.ResultData[10];
                eccno = (int)sr.ResultData[11];
                transno = (int)sr.ResultData[12];
                // Per-node blocks follow ResultData[12] in a fixed order: geometry, fixation,
                // eccentricity, transformation. Only the negative ones are present. For example, 4
                // nodes with geono -1, fixno 0 and eccno -1 read geometry from 13..16 and
                // eccentricity from 17..20.
                int counter = 12;
                if (geono < 0)
                {   // each node has its own geometrical data.  Values at nodes should be added to list
                    geonoInfo = new List<int>(numberOfNodes);
                    for (int i = 0; i < numberOfNodes; i++)
                        geonoInfo.Add((int)sr.ResultData[++counter]);
                }
                if (fixno < 0)
                {   // each node has its own fixation references.  Values at nodes should be added to list
                    fixnoInfo = new List<int>(numberOfNodes);
                    for (int i = 0; i < numberOfNodes; i++)
                        fixnoInfo.Add((int)sr.ResultData[++counter]);
                }
                if (eccno < 0)
                {   // each node has its own eccentricity references.  Values at nodes should be added to list
                    eccnoInfo = new List<int>(numberOfNodes);
                    for (int i = 0; i < numberOfNodes; i++)
                        eccnoInfo.Add((int)sr.ResultData[++counter]);
                }
                if (transno < 0)
                {   // each node has its own transformation references.  Values at nodes should be added to list
                    transnoInfo = new List<int>(numberOfNodes);
                    for (int i = 0; i < numberOfNodes; i++)
                        transnoInfo.Add((int)sr.ResultData[++counter]);
                }
            }
            else
            {
                throw new ArgumentException("Error from gElref1::SetData - Wrong card passed should have been " + Name + " but was " + sr.ResultCard);
            }
        }

        internal int MaterialReference
        {
            get { return matno; }
        }

        /// <summary>
        /// Returns the per-node list when geono is negative, null when it is 0, or a new
        /// one-element list when it is positive. The same rule applies to the three getters below.
        /// </summary>
        internal List<int> GeometryReferences
        {
            get 
            {
                if (geono < 0) return geonoInfo;
                else if (geono == 0) return null;
                else return new List<int>(1) {geono};
            }
        }

        internal List<int> FixationReferences
        {
            get 
            {
                if (fixno < 0) return fixnoInfo;
                else if (fixno == 0) return null;
                else return new List<int>(1) { fixno };
            }
        }

        internal List<int> EccentricityReferences
        {
            get 
            {
                if (eccno < 0) return eccnoInfo;
                else if (eccno == 0) return null;
                else return new List<int>(1) { eccno };
            }
        }

        internal List<int> TransformationReferences
        {
            get 
            {
                if (transno < 0) return transnoInfo;
                else if (transno == 0) return null;
                else return new List<int>(1) { transno };
            }
        }
    }
}
