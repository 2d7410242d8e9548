using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// Class representing the data from the RDIELCOR sif-card,
    /// defining coordinate systems for calculation of element results
    /// </summary>
    internal class InternalElementCoordinateSystemDefinition : BasisData
    {
        private int icoref;     // result point alternative reference number
        private int igrid;      // result point grid type
        private int noi;        // number of points in internal 1-direction
        private int noj;        // number of points in internal 2-direction
        private int nok;        // number of layers per result surface in 3-direction
        private int nlay;       // Number of tupmples of gamma-values and corresponding layer numbers. 
        private List<double> gamma; // gamma-values in integration points
        private List<double> beta;  // beta-values in integration points
        private List<double> alpha; // alpha-values in integration points
        private List<layer> layers; // pair of gamma-values and corresponding layer numbers.

        /// <summary>
        /// For usage within the class
        /// </summary>
        internal class layer
        {
            private double gamma;
            private int layers;

            /// <summary>
            /// Convenient constructor.
            /// </summary>
            public layer(double g, int l)
            {
                gamma = g;
                layers = l;
            }

            /// <summary>
            /// gamma value
            /// </summary>
            public double Gamma
            {
                get { return gamma; }
            }

            /// <summary>
            /// layer number
            /// </summary>
            public int Layers
            {
                get { return layers; }
            }
        }

        internal InternalElementCoordinateSystemDefinition() { }

        /// <summary>
        /// Initializes the number of integration points with explicitly
        /// defined coordinates- All integration points defined,
        /// </summary>
        /// <param name="numberOfResultPoints">[I, J ,K] as integers defining integration points explicitly.</param>
        internal InternalElementCoordinateSystemDefinition(List<int> numberOfResultPoints)
        {
            initialize(numberOfResultPoints);
        }

        /// <summary>
        /// Initializes the number of integration points with implicitly
        /// defined coordinates.
        /// </summary>
        /// <param name="numberOfLayers">Number of layers</param>
        /// <param name="numberOfResultPoints">[I, J ,K] as integers defining integration points explicitly.</param>
        internal InternalElementCoordinateSystemDefinition(int numberOfLayers, List<int> numberOfResultPoints)
        {
            nlay = numberOfLayers;
            initialize(numberOfResultPoints);
        }

        /// <summary>
        /// The list must hold at least three values, in the order I, J, K.
        /// </summary>
        internal void initialize(List<int> numberOfResultPoints)
        {
            noi = numberOfResultPoints[0];
            noj = numberOfResultPoints[1];
            nok = numberOfResultPoints[2];
        }

        /// <summary>
        /// The I, J, K counts and the layer count must be set through a constructor before this
        /// runs. The parameterless constructor leaves them at 0, and then only the reference and
        /// grid type are read.
        /// </summary>
        internal override void SetData(SuperElementResults sr)
        {
            if (sr.ResultCard.Contains("RDIELCOR"))
            {
                icoref = (int)sr.ResultData[1];
                SetIdentification(icoref);
                igrid = (int)sr.ResultData[2];
                int iCounter = 2;

                // Gamma values
                if (nok > 0)
                {
                    gamma = new List<double>(nok);
                    for (int i = 0; i < nok; i++)
                        gamma.Add(sr.ResultData[++iCounter]);
                }

                // Beta values
                if (noj > 0)
                {
                    beta = new List<double>(noj);
                    for (int i = 0; i < noj; i++)
                        beta.Add(sr.ResultData[++iCounter]);
                }

                // Alpha values
                if (noi > 0)
                {
                    alpha = new List<double>(noi);
                    for (int i = 0; i < noi; i++)
                        alpha.Add(sr.ResultData[++iCounter]);
                }

                // Layers
                if (nlay > 0)
                {
                    layers = new List<layer>(nlay);
                    for (int i = 0; i < nlay; i++)
                        layers.Add(new layer(sr.ResultData[++iCounter], (int)sr.ResultData[++iCounter]));
                }
            }
            else
            {
                throw new ArgumentException("Error from InternalElementCoordinateSystemDefinition::SetData - Wrong card passed should have been RDIELCOR but was " + sr.ResultCard);
            }
        }

        /// <summary>
        /// Method for printing the input data
        /// </summary>
        /// <param name="anSW"></param>
        public void Print(StreamWriter anSW)
        {
            if (anSW != null)
            {
                anSW.WriteLine(" ");
                anSW.WriteLine("Internal co-ordinate system reference = " + this.icoref.ToString());
                anSW.WriteLine("Result point grid type                = " + this.igrid.ToString());
                // Layers are read but never printed.
                if (gamma != null || beta != null || alpha != null)
                {
                    anSW.WriteLine(" ");
                    anSW.WriteLine("Internal element co-ordinates");
                }
                if (alpha != null)
                {
                    anSW.Write("   Alpha = ");
                    foreach (double value in alpha) { anSW.Write(value.ToString() + "   "); }
                    anSW.WriteLine(" ");
                }
                if (beta != null)
                {
                    anSW.Write("   Beta = ");
                    foreach (double value in beta) { anSW.Write(value.ToString() + "   "); }
                    anSW.WriteLine(" ");
                }
                if (gamma != null)
                {
                    anSW.Write("   Gamma = ");
                    foreach (double value in gamma) { anSW.Write(value.ToString() + "   "); }
                    anSW.WriteLine(" ");
                }
                if (gamma != null || beta != null || alpha != null) { anSW.WriteLine(" "); }
            }
        }
    }

    /// <summary>
    /// Corresponds to the data from RDPOINTS card defining the result point alternatives
    /// </summary>
    internal class ElementResultPointDefinition : BasisData
    {
        private int ispalt;             // this result point alternative
        private int iielno;             // internal element number
        private int icoref;             // reference to RDIELCOR for internal coordinate system
        private int ieltyp;             // SESAM element type number
        private int nsp;                // number of effectively existing integration points
        private int ijkdim;             // code containing dimensions of internal grid (K*10000,J*100,I*1)
        private InternalElementCoordinateSystemDefinition iecsd; // Internal coordinates for this element
        private int nok;                // explicit K dimension
        private int noj;                // explicit J dimension
        private int noi;                // explicit I dimension
        private List<int> explicitIJKdimensions;    // holds explicit I, J, K dimensions
        private int nsptra;             // number of integration point transformations
        private int nlay;               // number of result surfaces/layers
        private Dictionary<int, List<double>> resultPoints;    // dictionary relating result points to their k-j-i defined coordinates
        private Dictionary<int, List<double>> transformationR;    // rotation matrices for transforming result to another system

        internal override void SetData(SuperElementResults sr)
        {
            if (sr.ResultCard.Contains("RDPOINTS"))
            {
                int length = (int)sr.ResultData[0];
                ispalt = (int)sr.ResultData[1];
                this.SetIdentification(ispalt);
                iielno = (int)sr.ResultData[2];
                icoref = (int)sr.ResultData[3];
                ieltyp = (int)sr.ResultData[4];
                nsp = (int)sr.ResultData[5];
                ijkdim = (int)sr.ResultData[6];
                nsptra = (int)sr.ResultData[7];
                nlay = (int)sr.ResultData[8];
                // Resolve the number of integration points
                nok = ijkdim / 10000;
                noj = (ijkdim % 10000) / 100;
                noi = ijkdim % 100;

                resultPoints = new Dictionary<int, List<double>>();
                int counter = 8;

                // Read integration points
                for (int k = 0; k < nok; k++)
                {
                    for (int j = 0; j < noj; j++)
                    {
                        for (int i = 0; i < noi; i++)
                        {
                            int resultPointNumber = (int)sr.ResultData[++counter];
                            // Every grid slot holds a point number, but only positive numbers are
                            // followed by three coordinates. Unused slots take a single value.
                            if (resultPointNumber > 0)
                            {
                                List<double> values = new List<double>(3);
                                for (int l = 0; l < 3; l++)
                                {
                                    values.Add(sr.ResultData[++counter]);
                                }
                                // A duplicate result point number makes Dictionary.Add throw.
                                resultPoints.Add(resultPointNumber, values);
                            }
                        }
                    }
                }

                // Consistency check
                if ((length - counter - 1) / 9 != nsptra) { throw new ArgumentException("Error from ElementResultPointDefinition::SetData - Inconsistency in the data"); }
                // Read rotation matrix definitions
                transformationR = new Dictionary<int, List<double>>();
                for (int i = 0; i < nsptra; i++)
                {
                    // Transformations are numbered from 1 in the order they appear on the card.
                    int trans = i + 1;
                    List<double> values = new List<double>(9);
                    for (int j = 0; j < 9; j++) { values.Add(sr.ResultData[++counter]); }
                    transformationR.Add(trans, values);
                }
            }
            else
            {
                throw new ArgumentException("Error from ElementResultPointDefinition::SetData - Wrong card passed should have been RDPOINTS but was " + sr.ResultCard);
            }
        }

        /// <summary>
        /// Method for printing the input data
        /// </summary>
        /// <param name="anSW"></param>
        public void Print(StreamWriter anSW)
        {
            if (anSW != null)
            {
                anSW.WriteLine(" ");
                anSW.WriteLine("Reference number for this result point alternative = " + this.ispalt.ToString());
                anSW.WriteLine("Internal element number                            = " + this.iielno.ToString());
                anSW.WriteLine("Reference to data type RDIELCOR                    = " + this.icoref.ToString());
                anSW.WriteLine("SESAM element type number                          = " + this.ieltyp.ToString());
                anSW.WriteLine("No. of existing result points                      = " + this.nsp.ToString());
                anSW.WriteLine("Coded form of I, J & K dimensions                  = " + this.ijkdim.ToString());
                anSW.WriteLine("No. of result point transformations                = " + this.nsptra.ToString());
                anSW.WriteLine("No. of layers in element thickness direction       = " + this.nlay.ToString());
                if (resultPoints != null)
                {
                    anSW.WriteLine(" ");
                    anSW.WriteLine("Result point definitions");
                    foreach (KeyValuePair<int, List<double>> pair in resultPoints)
                    {
                        anSW.Write("Result point number = " + pair.Key.ToString() + "   Co-ordinates = ");
                        foreach (double value in pair.Value) { anSW.Write(value.ToString() + "   "); }
                        anSW.WriteLine(" ");
                    }
                }

                if (transformationR != null)
                {
                    anSW.WriteLine(" ");
                    anSW.WriteLine("Result point transformations");
                    foreach (KeyValuePair<int, List<double>> pair in transformationR)
                    {
                        anSW.Write("Transformation number = " + pair.Key.ToString() + "   Transformation elements = ");
                        foreach (double value in pair.Value) { anSW.Write(value.ToString() + "   "); }
                        anSW.WriteLine(" ");
                    }
                }

                if (iecsd != null)
                {
                    iecsd.Print(anSW);
                }
            }
        }

        /// <summary>
        /// Reference to data type RDIELCOR
        /// </summary>
        public int InternalElementCoordinateReference { get { return icoref; } }

        /// <summary>
        /// The explicit IJK dimensions
        /// </summary>
        public List<int> ExplicitIJKdimensions
        {
            get
            {
                // This is built once from the values present on the first access. Reading it
                // before SetData caches zeros.
                if (explicitIJKdimensions == null)
                {
                    explicitIJKdimensions = new List<int>(3);
                    explicitIJKdimensions.Add(noi);
                    explicitIJKdimensions.Add(noj);
                    explicitIJKdimensions.Add(nok);
                }
                return explicitIJKdimensions;
            }
        }

        /// <summary>
        /// The data kept in the associated RDIELCOR card.
        /// </summary>
        internal InternalElementCoordinateSystemDefinition InternalCoordinateSystemDefinition { get { return iecsd; } set { iecsd = value; } }

        internal int NumberOfResultPoints { get { return nsp; } }
    }
}
