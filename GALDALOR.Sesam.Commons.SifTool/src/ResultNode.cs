/*
 * Extends BasisResultNode with optional global coordinates, read from a GCOORD card and printable
 * for tests. Coordinates stay null until SetNodalCoordinates runs or a list is assigned, and
 * CoordinatesAreSet reports exactly that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    public class ResultNode: BasisResultNode
    {
        private List<double> coordinates;
        /// <summary>
        /// Needs at least three coordinates, and throws when coordinates is null.
        /// </summary>
        internal ComparablePoint NodeCoordInComparablePointForm()
        {
            return new ComparablePoint(coordinates[0],coordinates[1],coordinates[2]);
        }

        internal List<double> Coordinates
        {
            get { return coordinates; }
            set { coordinates = value; }
        }
        internal bool CoordinatesAreSet
        {
            get 
            { 
                if (coordinates == null)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Takes entries 2, 3 and 4 of ResultData as x, y and z; entries 0 and 1 are skipped. The
        /// card check is a substring test on the name, and any other card throws ArgumentException.
        /// </summary>
        internal void SetNodalCoordinates(SuperElementResults sr)
        {
            if (sr.ResultCard.Contains("GCOORD"))
            {
                coordinates = new List<double>(3);
                coordinates.Add(sr.ResultData[2]);
                coordinates.Add(sr.ResultData[3]);
                coordinates.Add(sr.ResultData[4]);
            }
            else
            {
                throw new ArgumentException("Error from NodeResults::SetNodalCoordinates - Wrong card passed should have been GCOORD but was " + sr.ResultCard);
            }
            
        }
        /// <summary>
        /// Method to support test
        /// </summary>
        /// <param name="anSW"></param>
        public void Print(StreamWriter anSW)
        {
            // Writes nothing when anSW is null; coordinates are printed only once set.
            if (anSW != null)
            {
                anSW.WriteLine(" ");

                anSW.WriteLine("External node number                     = " + this.ExternalNodeNumber);
                anSW.WriteLine("Internal node number                     = " + this.InternalNodeNumber);
                anSW.WriteLine("Number of degrees of freedom at the node = " + this.NumberOfDegreesOfFreedom);
                anSW.WriteLine("Order of degrees of freedom              = " + this.OrderOfTheDegreesOfFreedom);

                if (coordinates != null)
                {
                    anSW.WriteLine(" ");
                    anSW.Write("Co-ordinates = ");
                    foreach (double var in coordinates)
                    {
                        double tmp = (double)var;
                        anSW.Write(tmp + "   ");
                    }
                    anSW.WriteLine(" ");
                }
            }
        }
    }

}
