/*
 * Describes the result value cards (RV...) and their component definitions (RD...) read from a SIF
 * file. The RD classes name a definition card and turn a component code into a type name.
 * ComponentDataTypeDefinition uses them to build its list of components. The RV classes read one
 * result record by position: the item number at index 2, two external references at 3 and 4, then
 * the component values from index 5. The matching definition's LengthOfDataType says how many
 * values belong to each result point. Complex data must be flagged through ItIsComplexData before
 * the values are read, because the flag changes how the values are laid out.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Name is the card name that RVData and ComponentDataTypeDefinition look for in ResultCard
    /// using a substring match.
    /// </summary>
    internal abstract class BasisDataType
    {
        internal abstract String Name
        {
            get;
        }

        /// <summary>
        /// The base has no component table and returns null for every code.
        /// </summary>
        internal virtual String GetComponentType(int componentCode, String description)
        {
            description = null;
            return null;
        }
    }

    internal class BasisRVData : BasisDataType
    {
        protected int itemnumber;                  // node number, element number or stress point
        private int externalCardRefNo1, externalCardRefNo2;     // external card reference and external type number
        private bool isComplexData;

        /// <summary>
        /// Reads only indices 2 to 4; the length and index 1 are not stored here.
        /// </summary>
        internal void SetData(SuperElementResults sr)
        {
            itemnumber = (int)sr.ResultData[2];
            externalCardRefNo1 = (int)sr.ResultData[3];
            externalCardRefNo2 = (int)sr.ResultData[4];
        }

        /// <summary>
        /// Both lists follow the order of dtd.Components, so index i in componentCodes and in
        /// components describes the same component.
        /// </summary>
        internal void SetComponentData<T>(ComponentDataTypeDefinition<T> dtd, out List<int> componentCodes, out List<String> components) where T : BasisDataType, new()
        {
            componentCodes = new List<int>(dtd.LengthOfDataType);
            components = new List<String>(dtd.LengthOfDataType);
            foreach (Component component in dtd.Components)
            {
                componentCodes.Add(component.ComponentNumber);
                components.Add(component.ComponentType);
            }
        }

        /// <summary>
        /// Values start at ResultData[5]. Complex data alternates real and imaginary values. For
        /// example, with LengthOfDataType 3, the real parts come from indices 5, 7 and 9 and the
        /// imaginary parts from 6, 8 and 10. For real data, imagComponents stays null.
        /// </summary>
        internal void SetVectorData<T>(SuperElementResults sr, ComponentDataTypeDefinition<T> dtd, out List<double> realComponents, out List<double> imagComponents) where T : BasisDataType, new()
        {
            int counter = 4;
            realComponents = new List<double>(dtd.LengthOfDataType);
            imagComponents = null;
            if (isComplexData)
            {
                imagComponents = new List<double>(dtd.LengthOfDataType);
                for (int i = 0; i < dtd.LengthOfDataType; i++)
                {
                    realComponents.Add(sr.ResultData[++counter]);
                    imagComponents.Add(sr.ResultData[++counter]);
                }
            }
            else
            { // Real data only
                for (int i = 0; i < dtd.LengthOfDataType; i++)
                {
                    realComponents.Add(sr.ResultData[++counter]);
                }
            }
        }

        /// <summary>
        /// Reads NumberOfResultPoints consecutive blocks of LengthOfDataType values, keyed from 1.
        /// For example, 2 points with 3 real components take point 1 from indices 5..7 and point 2
        /// from 8..10.
        /// </summary>
        internal void SetMatrixData<T>(int NumberOfResultPoints, SuperElementResults sr, ComponentDataTypeDefinition<T> dtd, out List<int> componentCodes, out List<String> components, out SortedDictionary<int, List<double>> realComponents, out SortedDictionary<int, List<double>> imagComponents) where T : BasisDataType, new()
        {
            SetComponentData(dtd, out componentCodes, out components);
            int counter = 4;
            realComponents = new SortedDictionary<int, List<double>>();
            imagComponents = null;
            // For real data, the imaginary dictionary stays null rather than empty.
            if (isComplexData) imagComponents = new SortedDictionary<int, List<double>>();
            for (int istp = 0; istp < NumberOfResultPoints; istp++)
            {
                List<double> rValues = new List<double>(dtd.LengthOfDataType);
                List<double> iValues = null;
                if (isComplexData)
                {
                    iValues = new List<double>(dtd.LengthOfDataType);
                    for (int j = 0; j < dtd.LengthOfDataType; j++)
                    {
                        rValues.Add(sr.ResultData[++counter]);
                        iValues.Add(sr.ResultData[++counter]);
                    }
                }
                else
                { // Real data only
                    for (int j = 0; j < dtd.LengthOfDataType; j++)
                    {
                        rValues.Add(sr.ResultData[++counter]);
                    }
                }
                realComponents.Add(istp + 1, rValues);
                if (isComplexData)
                {
                    imagComponents.Add(istp + 1, iValues);
                }
            }
        }

        internal int ExternalCardRefNo1
        {
            get { return externalCardRefNo1; }
        }

        internal int ExternalCardRefNo2
        {
            get { return externalCardRefNo2; }
        }

        /// <summary>
        /// There is no way to clear the flag. It must be set before SetVectorData or SetMatrixData
        /// to switch them to the interleaved real/imaginary layout.
        /// </summary>
        internal void ItIsComplexData()
        {
            isComplexData = true;
        }


        internal override String Name
        {
            get { return null; }
        }
    }

    internal class RVStress : BasisRVData
    {
        /// <summary>
        /// Not filled by this class; callers assign it through ComponentDefinition.
        /// </summary>
        ComponentDataTypeDefinition<RDStress> dtd;

        internal override String Name
        {
            get { return "RVSTRESS"; }
        }


        internal ComponentDataTypeDefinition<RDStress> ComponentDefinition
        {
            get { return dtd; }
            set { dtd = value; }
        }
    }

    internal class RVStrain : BasisRVData
    {
        ComponentDataTypeDefinition<RDStrain> dtd;

        internal override String Name
        {
            get { return "RVSTRAIN"; }
        }


        internal ComponentDataTypeDefinition<RDStrain> ComponentDefinition
        {
            get { return dtd; }
            set { dtd = value; }
        }
    }

    internal class RVForces : BasisRVData
    {
        ComponentDataTypeDefinition<RDForces> dtd;

        internal override String Name
        {
            get { return "RVFORCES"; }
        }


        internal ComponentDataTypeDefinition<RDForces> ComponentDefinition
        {
            get { return dtd; }
            set { dtd = value; }
        }
    }

    internal class RVElnFor : BasisRVData
    {
        ComponentDataTypeDefinition<RDElnFor> dtd;

        internal override String Name
        {
            get { return "RVELNFOR"; }
        }


        internal ComponentDataTypeDefinition<RDElnFor> ComponentDefinition
        {
            get { return dtd; }
            set { dtd = value; }
        }
    }

    internal class RVNodDis : BasisRVData
    {
        ComponentDataTypeDefinition<RDNodRes> dtd;

        internal override String Name
        {
            get { return "RVNODDIS"; }
        }


        internal ComponentDataTypeDefinition<RDNodRes> ComponentDefinition
        {
            get { return dtd; }
            set { dtd = value; }
        }


        /// <summary>
        /// The item number read from ResultData[2] by SetData.
        /// </summary>
        internal int NodeNumber
        {
            get { return itemnumber; }
        }
    }

    /// <summary>
    /// The class reading the various RV cards from the sif-file
    /// </summary>
    internal class RVData<T> : BasisData where T : BasisRVData, new()
    {
        T rvdata;

        /// <summary>
        /// A new T is created on every call, so data from any earlier card is discarded.
        /// </summary>
        internal override void SetData(SuperElementResults sr)
        {
            rvdata = new T();
            if (sr.ResultCard.Contains(rvdata.Name))
            {
                rvdata.SetData(sr);
            }
            else
            {
                throw new ArgumentException("Error from RVData::SetData - Wrong card passed should have been " + rvdata.Name + " but was " + sr.ResultCard);
            }
        }
    }

    /// <summary>
    /// Class representing the RDNODRES data defined for each structure element. Structure and description from SIFTOOL.COM TDP9511
    /// </summary>
    internal class RDNodRes : BasisDataType
    {
        internal override String Name
        {
            get { return "RDNODRES"; }
        }

        /// <summary>
        /// Passes the code to SIFComponentInfo.GetNodalComponentType and returns the type name it
        /// gives. The other RD classes below follow the same pattern with their own lookup.
        /// </summary>
        internal override String GetComponentType(int iComp, String description)
        {
            return SIFComponentInfo.GetNodalComponentType(iComp, out description);
        }
    }

    internal class RDStress : BasisDataType
    {
        internal override String Name
        {
            get { return "RDSTRESS"; }
        }

        internal override String GetComponentType(int iComp, String description)
        {
            return SIFComponentInfo.GetStressComponentType(iComp, out description);
        }
    }

    internal class RDStrain : BasisDataType
    {
        internal override String Name
        {
            get { return "RDSTRAIN"; }
        }

        internal override String GetComponentType(int iComp, String description)
        {
            return SIFComponentInfo.GetStrainComponentType(iComp, out description);
        }
    }

    internal class RDForces : BasisDataType
    {
        internal override String Name
        {
            get { return "RDFORCES"; }
        }

        internal override String GetComponentType(int iComp, String description)
        {
            return SIFComponentInfo.GetForceComponentType(iComp, out description);
        }
    }

    internal class RDElnFor : BasisDataType
    {
        internal override String Name
        {
            get { return "RDELNFOR"; }
        }

        internal override String GetComponentType(int icomp, String description)
        {
            return SIFComponentInfo.GetElementNodalForceType(icomp, out description);
        }
    }
}
