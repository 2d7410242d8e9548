/*
 * Holds one node's results for a result case: displacements from an RVNODDIS card and reaction
 * forces from an RVNODREA card, each parsed from the flat ResultData array of a
 * SuperElementResults. It also holds an optional NodeComponents that is set separately. Each
 * parser checks the card name, reads a fixed header and splits the remaining values into a real
 * list and, for complex results, an imaginary list. Node identity and coordinates come from
 * ResultNode and are copied in by SetNode, and PrintResults writes everything that has been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    /// <summary>
    /// This class is describing a node with the results computed for a superelement,
    /// i.e. nodal displacements and reaction forces for a result case.
    /// </summary>
    public class NodeResult: ResultNode
    {
        /// <summary>
        /// PrintResults labels ires as the internal and eres as the external result case reference
        /// number; ires and iinod are overwritten by whichever parser runs last.
        /// </summary>
        private int iinod;
        /// <summary>
        /// Set to 1 by either parser when its value count is twice the degrees of freedom, which
        /// switches that parser to pair-wise reading.
        /// </summary>
        private int icompl;
        private int ires;
        private int eres;
        /*	Displacements */
        private int irdva;
        /*	Reaction forces */
        private int irfva;
        /* Local/user defined coordinate system connected to the node */
        private int irboc;
        private int itrans;
        private int iftrans;
        /// <summary>
        /// disp and reac record which parser has run; PrintResults uses them, together with whether
        /// imagDisp or imagReac is non-null, to pick its layout.
        /// </summary>
        private bool disp;
        private List<double> realDisp;
        private List<double> imagDisp;

        private bool reac;
        private List<double> realReac;
        private List<double> imagReac;

        private NodeComponents nodeDisplacements;

        /// <summary>
        /// Axis 1 returns the third displacement component and any other axis returns the first;
        /// realDisp must already be filled by SetNodalDisplacements.
        /// </summary>
        public double GetDeflection(int axis)
        {
            if (axis == 1)
               return realDisp[2];
            else
               return realDisp[0];

        }
        /// <summary>
        /// Reads [0] total length including the five header words, [1] ires, [2] iinod, [3] irdva
        /// and [4] itrans, then the values from index 5. With 6 degrees of freedom, a length of 17
        /// leaves 12 values, read as six real/imaginary pairs; a length of 11 leaves 6 real values.
        /// </summary>
        internal void SetNodalDisplacements(SuperElementResults sr)
        {
            // Contains is a substring test, so any card name that includes RVNODDIS passes.
            if (sr.ResultCard.Contains("RVNODDIS"))
            {
                disp = true;
                int tmpListSize = (int)sr.ResultData[0];
                ires = (int)sr.ResultData[1];
                iinod = (int)sr.ResultData[2];
                irdva = (int)sr.ResultData[3];
                itrans = (int)sr.ResultData[4];

                int tmp = tmpListSize - 5;
                if (tmp == 2 * NumberOfDegreesOfFreedom) 
                {
                    icompl = 1; //Case of imaginary number
                }

                realDisp = new List<double>(this.NumberOfDegreesOfFreedom);

                if (icompl == 1) //Case of imaginary number
                {
                    imagDisp = new List<double>(this.NumberOfDegreesOfFreedom);
                    // Even offsets from 5 are real parts and odd offsets are imaginary parts.
                    for (int n = 5; n < tmpListSize; n += 2)
                    {
                        realDisp.Add(sr.ResultData[n]);
                        imagDisp.Add(sr.ResultData[n + 1]);
                    }
                }
                else
                {
                    for (int n = 5; n < tmpListSize; n++)
                    {
                        realDisp.Add(sr.ResultData[n]);
                    }
                }
            }
            else
            {
                throw new ArgumentException("Error from NodeResults::SetNodalDisplacements - Wrong card passed should have been RVNODDIS but was " + sr.ResultCard);
            }
        }
       
        /// <summary>
        /// Same scheme as SetNodalDisplacements with a six-word header: [3] irfva, [4] irboc, [5]
        /// iftrans, and values from index 6. With 6 degrees of freedom, a length of 18 gives
        /// complex pairs and a length of 12 gives six real values.
        /// </summary>
        internal void SetNodalReactionForces(SuperElementResults sr)
        {
            if (sr.ResultCard.Contains("RVNODREA"))
            {
                reac = true;
                int tmpListSize = (int)sr.ResultData[0];
                ires = (int)sr.ResultData[1];
                iinod = (int)sr.ResultData[2];
                /*	Reaction forces */
                irfva = (int)sr.ResultData[3];
                /* Local/user defined coordinate system connected to the node */
                irboc = (int)sr.ResultData[4];
                iftrans = (int)sr.ResultData[5];
                int tmp = tmpListSize - 6;
                if (tmp == 2 * NumberOfDegreesOfFreedom)
                {
                    icompl = 1; //Case of imaginary number
                }

                realReac = new List<double>(this.NumberOfDegreesOfFreedom);

                if (icompl == 1) //Case of imaginary number
                {
                    imagReac = new List<double>(this.NumberOfDegreesOfFreedom);
                    for (int n = 6; n < tmpListSize; n += 2)
                    {
                        realReac.Add(sr.ResultData[n]);
                        imagReac.Add(sr.ResultData[n + 1]);
                    }
                }
                else
                {
                    for (int n = 6; n < tmpListSize; n++)
                    {
                        realReac.Add(sr.ResultData[n]);
                    }
                }
            }
            else
            {
                throw new ArgumentException("Error from NodeResults::SetNodalReactionForces - Wrong card passed should have been RVNODREA but was " + sr.ResultCard);
            }
        }
        /// <summary>
        /// Method to support test
        /// </summary>
        /// <param name="anSW"></param>
        public void PrintResults(StreamWriter anSW)
        {
            // Writes nothing when anSW is null; result case numbers are printed only when
            // positive.
            if (anSW != null)
            {
                Print(anSW);
                anSW.WriteLine(" ");
                if (ires > 0)
                {
                    anSW.WriteLine("Internal result case reference number    = " + ires);
                }
                if (eres > 0)
                {
                    anSW.WriteLine("External result case reference number    = " + eres);

                }
                anSW.WriteLine(" ");
                if (nodeDisplacements != null)
                {
                    anSW.WriteLine(" ");
                    anSW.WriteLine("The nodal displacements:");
                    nodeDisplacements.Print(anSW);
                }
                if (disp)
                {
                    // A non-null imaginary list means the card was read as complex, so real and
                    // imaginary parts go on separate lines.
                    if (imagDisp != null)
                    {
                        anSW.Write("Displacements Real part = ");
                        foreach (double var in realDisp)
                        {
                            double tmp = (double)var;
                            anSW.Write(tmp + "   ");
                        }
                        anSW.WriteLine(" ");
                        anSW.Write("Displacements Imag part = ");
                        foreach (double var in imagDisp)
                        {
                            double tmp = (double)var;
                            anSW.Write(tmp + "   ");
                        }
                        anSW.WriteLine(" ");
                    }
                    else
                    {
                        anSW.WriteLine(" ");
                        anSW.Write("Displacements = ");
                        foreach (double var in realDisp)
                        {
                            double tmp = (double)var;
                            anSW.Write(tmp + "   ");
                        }
                        anSW.WriteLine(" ");
                    }
                }
                if (reac)
                {
                    if (imagReac != null)
                    {
                        anSW.Write("Reaction forces Real part = ");
                        foreach (double var in realReac)
                        {
                            double tmp = (double)var;
                            anSW.Write(tmp + "   ");
                        }
                        anSW.WriteLine(" ");
                        anSW.Write("Reaction forces Imag part = ");
                        foreach (double var in imagReac)
                        {
                            double tmp = (double)var;
                            anSW.Write(tmp + "   ");
                        }
                        anSW.WriteLine(" ");
                    }
                    else
                    {
                        anSW.WriteLine(" ");
                        anSW.Write("Reaction forces = ");
                        foreach (double var in realReac)
                        {
                            double tmp = (double)var;
                            anSW.Write(tmp + "   ");
                        }
                        anSW.WriteLine(" ");
                    }
                }
            }
        }
        internal void SetExternalResultCaseNumber(int ercn)
        {
            eres = ercn;
        }
        /// <summary>
        /// Copies the identity data through SetData and shares, rather than copies, the other
        /// node's coordinate list, so later changes to that list show up here too.
        /// </summary>
        internal void SetNode(ResultNode node)
        {
            this.SetData(node.ExternalNodeNumber, node.InternalNodeNumber, 
                         node.NumberOfDegreesOfFreedom, node.OrderOfTheDegreesOfFreedom);
            if (node.CoordinatesAreSet)
            {
                this.Coordinates = node.Coordinates;
            }
        }
        internal void SetNodeDisplacements(NodeComponents nc)
        {
            nodeDisplacements = nc;
        }
        /// <summary>
        /// Requires SetNodeDisplacements to have been called, since nodeDisplacements is otherwise
        /// null.
        /// </summary>
        internal ComparableVector GetTranslationDisplacements()
        {
            return nodeDisplacements.GetRealTranslationalComponentVector();
        }
        internal ComparableVector GetRotationDisplacements()
        {
            return nodeDisplacements.GetRealRotationalComponentVector();
        }
    }
}
