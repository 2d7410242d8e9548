/*
 * Writes a SIF/SIN file by calling the native SIFTool routines. Most Add methods fill a 100-slot
 * double array whose slot 0 holds the word count nwg, put the record's values in the slots after
 * it, and pass the array with a record name to PRES73. PTAB73 writes pointer tables and PSEL73
 * saves them. The wrapper keeps no file handle, since all calls go to static SIFTool methods, so
 * the order is: open, add records, save the pointer table, close. Negative error codes mean
 * failure, and the PRES73 methods return errorCode >= 0 while LogResults records any nonzero code.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Media.Media3D;
using GALDALOR.Sesam.Commons.SifTool;
using log4net;
using Logger;
using MathHelper;
using StructureWithResults;
using Convert = System.Convert;

namespace StructureWithResultsToSin
{
    /// <summary>
    /// Wrapper class for Sesam Sif - tool
    /// Note SIFTool methods requires x86 option (32 bit) to be compiled
    /// </summary>
    public class SifToolWrapper
    {
        /// <summary>
        /// Each instance initializes the tool on construction. The finalizer closes the tool
        /// database of a wrapper whose file CloseSifFile has not closed; its timing depends on
        /// garbage collection.
        /// </summary>
        public SifToolWrapper()
        {
            SifToolStartUp.InitializeSiftool();
        }

        ~SifToolWrapper()
        {
            SifToolStartUp.CloseExistingSifToolDataBase();
        }

        private static readonly ILog Log = LoggerFactory.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Passed by reference to PSEL73 in SavePointerTable, its only use; it starts at 1.
        /// </summary>
        private int _pSelDummy = 1;

        /// <summary>
        /// Must be called first
        /// </summary>
        public bool OpenNewSifFile(string outputFolder, string sinFileName)
        {
            // Random.Next(1, 999) excludes its upper bound, so the suffix runs from 1 to 998.
            // Together with the seconds-resolution timestamp, this usually keeps the log names of
            // separate opens apart.
            string sifToolUniqueLogFileName = GetSifToolUniqueLogFileName();
            string logFolder = Path.Combine(outputFolder, sifToolUniqueLogFileName);
            // OUTNAME is set before SIFTOL so the tool's own log goes to the uniquely named file
            // inside the output folder.
            SIFTool.VTPRMS("PUT", "OUTNAME", logFolder);

            // Enable log upto maximum level (10=trace debug info level possible)
            int maxWarningsAccepted = 6;
            int maxErrorsAccepted = 6;
            int sesamMaxDebugLevel = 10;
            int[] numberOfActivatedLogCodes = {10, 11};
            int warningOrErrorcodesLength = 1;
            int[] warningAndErrorCodesToTurnOn = { 12 };
            int errorCode = 0;
            // The errorCode filled by SIFTOL does not reach the method's result; only the status
            // left by the later calls is returned.
            SIFTool.SIFTOL(ref maxWarningsAccepted, ref maxErrorsAccepted, ref sesamMaxDebugLevel,
                numberOfActivatedLogCodes, ref warningOrErrorcodesLength, warningAndErrorCodesToTurnOn, ref errorCode);
            
            // For sinFileName "model.SIN" this gives ".SIN" and "model", which OPEN73 takes as
            // separate arguments along with the folder.
            string outputExtension = Path.GetExtension(sinFileName);
            string outputFileNameWithoutExtension = Path.GetFileNameWithoutExtension(sinFileName);
            int l_OutputFile = 1;

            int input = 0;
            int errorcode = 0;
            string fileProgress = "NEW";

            // The single unit variable, 1, is passed as both the input and the output unit to
            // SRES73, and CSEL73 then selects it.
            SIFTool.OPEN73(ref l_OutputFile, outputFolder, outputFileNameWithoutExtension, outputExtension, ref fileProgress);
            SIFTool.SRES73(ref l_OutputFile, "NORSAM", ref l_OutputFile, "NORSAM", ref input, ref errorcode);
            SIFTool.CSEL73(ref l_OutputFile, ref errorcode);

            // SRES73 and CSEL73 share errorcode, so the returned status is whatever remains after
            // CSEL73; OPEN73 reports no code here.
            LogResults(errorcode, "OPEN73");
            return errorcode >= 0;
        }

        private string GetSifToolUniqueLogFileName()
        {
            // A new Random is created on each call and seeded from the clock.
            Random r = new Random();
            int rInt = r.Next(1, 999);
            return string.Format("siftoollog_{0:yyyy-MM-dd_HH-mm-ss}-"+ rInt.ToString(CultureInfo.InvariantCulture)+".txt", DateTime.Now);
        }

        /// <summary>
        /// Must be called last
        /// </summary>
        /// <returns>true if succesfull</returns>
        public bool CloseSifFile()
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            int output = 0;
            // RSEL73 runs before CLOS73, matching the CSEL73 select made when the file was opened.
            SIFTool.RSEL73(ref output);
            int inputIoStatus = 1;
            int errorCode = 0;
            SIFTool.CLOS73(ref inputIoStatus, ref errorCode);
            // The finalizer is suppressed only after CLOS73. If either tool call throws, the
            // finalizer stays active and closes the database later.
            GC.SuppressFinalize(this);

            LogResults(errorCode, "CLOS73");
            return errorCode >= 0;
        }

        public bool AddNodeToSifFile(StructureWithResultsNode nodeData)
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            if (nodeData == null)
            {
                return false;
            }

            // Node numbers below 1 are rejected before anything is written, so a node numbered 0
            // returns false with no GNODE or GCOORD record.
            if (Convert.ToDouble(nodeData.NodeNumber, CultureInfo.InvariantCulture) < 1)
            {
                return false;
            }
            // GNODE takes the node number in both slots 1 and 2; slots past nwg stay zero.
            int nwg = 5;
            int nrec = 100;
            int auxFieldForErrorCode = 0;
            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            fieldArray[1] = Convert.ToDouble(nodeData.NodeNumber, CultureInfo.InvariantCulture);
            fieldArray[2] = Convert.ToDouble(nodeData.NodeNumber, CultureInfo.InvariantCulture);
            fieldArray[3]= 6;
            fieldArray[4]= 123456; // Boundary Condition code for fixed!?
            // auxFieldForErrorCode is reused for GCOORD without a check in between, so the GNODE
            // status is neither logged nor returned separately.
            SIFTool.PRES73("GNODE", ref nwg, fieldArray, ref nrec, ref auxFieldForErrorCode);

            // The same array is reused: slots 0 to 4 are overwritten, and slots 5 onward are still
            // zero from allocation.
            nwg = 5;
            fieldArray[0] = nwg;
            fieldArray[1] = Convert.ToDouble(nodeData.NodeNumber, CultureInfo.InvariantCulture);
            fieldArray[2] = nodeData.X;
            fieldArray[3] = nodeData.Y;
            fieldArray[4] = nodeData.Z;
            SIFTool.PRES73("GCOORD", ref nwg, fieldArray, ref nrec, ref auxFieldForErrorCode);
            LogResults(auxFieldForErrorCode, "GCOORD");
            return auxFieldForErrorCode >= 0;
        }

        public bool AddNewBeam(StructureWithResultsBeam beam)
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            if (beam == null)
            {
                return false;
            }
            // Operator precedence makes this A && (B & C). A failed GELMNT1 writes nothing more,
            // while after a successful one both GELREF1 and GPIPE always run and both results
            // count.
            return AddGelmnt1ToSifFile(beam)
                && AddGelref1ToSifFile(beam)
                & AddGpipe(beam);
        }

        public bool AddGelmnt1ToSifFile(StructureWithResultsBeam beam)
        {
            if (beam == null)
            {
                return false;
            }

            // The beam number and both node references must be at least 1. Any failing check
            // returns false before PRES73, so no GELMNT1 record is written.
            if (beam.BeamNumber < 1)
            {
                return false;
            }

            if (beam.EndNode < 1)
            {
                return false;
            }

            if (beam.StartNode < 1)
            {
                return false;
            }

            int nrec = 100;
            int errorCode = 0;
            int nwg = 9;
            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            fieldArray[1] = beam.BeamNumber;
            fieldArray[2] = beam.BeamNumber;
            // Slot 4 is left zero. The value 15 also appears in the RDIELCOR, RDPOINTS, RDFORCES
            // and RVFORCES records.
            fieldArray[3] = 15;
            fieldArray[5] = beam.StartNode;
            fieldArray[6] = beam.EndNode;

            SIFTool.PRES73("GELMNT1", ref nwg, fieldArray, ref nrec, ref errorCode);
            LogResults(errorCode, "GELMNT1");
            
            return errorCode >= 0;
        }

        public bool AddGelref1ToSifFile(StructureWithResultsBeam beam)
        {
            if (beam == null)
            {
                return false;
            }

            int nwg = 13;
            int nrec = 100;
            int errorCode = 0;
            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            fieldArray[1] = beam.BeamNumber;
            fieldArray[2] = beam.BeamNumber;
            // Slot 9 carries the beam number only for beams with a pipe; otherwise it stays zero.
            // This matches AddGpipe, which writes a GPIPE record with that same number in slot 1,
            // also only when Pipe is set.
            if (beam.Pipe != null)
            {
                fieldArray[9] = beam.BeamNumber;
            }
            // Slot 12 gets the beam number, the same value FillOutGunivecFields puts in slot 1 of
            // the GUNIVEC record.
            fieldArray[12] = beam.BeamNumber;

            SIFTool.PRES73("GELREF1", ref nwg, fieldArray, ref nrec, ref errorCode);
            LogResults(errorCode, "GELREF1");
            
            return errorCode >= 0;
        }

        public bool AddGpipe(StructureWithResultsBeam beam)
        {
            // Fake missing data for: Gbeamg and Gpipe
            int nwg = 9;
            int nrec = 100;
            int errorCode = 0;
            // Without a pipe nothing is written and errorCode stays 0, so the method returns true
            // and a beam without a pipe does not fail AddNewBeam.
            if (beam.Pipe != null)
            {
                double[] fieldArray = new double[nrec];
                fieldArray[0] = nwg;
                fieldArray[1] = beam.BeamNumber;
                fieldArray[2] = beam.Pipe.InnerDiameter; // internal diam
                fieldArray[3] = beam.Pipe.OuterDiameter; // external diam
                // For example, an outer diameter of 0.5 and an inner diameter of 0.46 give a wall
                // thickness of 0.02.
                fieldArray[4] = (beam.Pipe.OuterDiameter - beam.Pipe.InnerDiameter) / 2; // wall thickness
                fieldArray[5] = 1; // material dens
                fieldArray[6] = 1; // corr coat dens
                fieldArray[7] = 0; // corr coat thickn
                fieldArray[8] = 0; // corr inc each side
                SIFTool.PRES73("GPIPE", ref nwg, fieldArray, ref nrec, ref errorCode);
            }
            LogResults(errorCode, "GPIPE");
            
            return errorCode >= 0;
        }

        /// <summary>
        /// Computes hollow circular section properties from wall thickness t and outer diameter D,
        /// with inner diameter d = D - 2t. For D = 0.5 and t = 0.02 (d = 0.46) it gives area about
        /// 0.03016, ix about 0.0017402, iy = iz about 0.0008701 and wxmin about 0.0069608. iyz and
        /// both shear centre offsets are always zero.
        /// </summary>
        public static void CalculateDataForCircularSection(double thickness, double outerDiameter, double sfy, double sfz, out double area, out double ix, out double iy, out double iz, out double iyz, out double wxmin, out double wymin, out double wzmin, out double sy, out double sz, out double shary, out double sharz, out double shceny, out double shcenz)
        {
            // pi t (D - t) equals pi/4 (D^2 - d^2), because D^2 - (D - 2t)^2 = 4t(D - t).
            area = Math.PI * thickness * (outerDiameter - thickness);

            //http://www.engineeringtoolbox.com/hollow-sections-d_1455.html
            ix = ((Math.PI*(Math.Pow(outerDiameter, 4) - Math.Pow(outerDiameter-2*thickness, 4))) / 32);
            // For a circle the polar moment splits evenly between the two bending axes, so iy and
            // iz are each half of ix.
            iy = ix / 2;
            iz = iy;
            iyz = 0;

            /*
            Wel is the minimum section modulus at the extreme fibre. For a structural shape, Wel=I/c where I is the moment of inertia about the gross section centroidal axis and c is the distance from the neutral axis to the extreme fibre.
            Wel,min = minimum elastic section modulus.
             */
            wxmin = ix / (outerDiameter / 2);
            wymin = iy / (outerDiameter / 2);
            wzmin = iz / (outerDiameter / 2);

            // sy is (D^3 - d^3)/12, the first moment of area of half the ring about a diameter; in
            // the example it is 0.027664 / 12, about 0.0023053.
            sy = (Math.Pow(outerDiameter, 3) - Math.Pow(outerDiameter - (2 * thickness), 3)) / (12);
            sz = sy;

            // Shear areas are 2 t I / S scaled by sfy or sfz. The example gives about 0.015098
            // times the factor, so a factor of 0 yields 0 for any section.
            shary = ((iz * 2 * thickness) / sy) * sfy;
            sharz = ((iy * 2 * thickness) / sz) * sfz;

            shceny = 0;
            shcenz = 0;
        }
        
        public bool AddGbeamg(StructureWithResultsBeam beam)
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            int nwg = 17;
            int nrec = 100;
            int errorCode = 0;
            double area;
            double ix;
            double iy;
            double iz;
            double iyz;
            double wxmin;
            double wymin;
            double wzmin;
            double sy;
            double sz;
            double shary;
            double sharz;
            double shceny;
            double shcenz;

            // Thickness is derived from the diameters as in AddGpipe. sfy and sfz are passed as 0,
            // so the shear areas written to GBEAMG are always 0.
            CalculateDataForCircularSection((beam.Pipe.OuterDiameter - beam.Pipe.InnerDiameter) / 2, beam.Pipe.OuterDiameter
                                            , 0, 0, // sfy, sfz
                                            out area, out ix, out iy, out iz, out iyz, out wxmin, out wymin, out wzmin, out sy, out sz, out shary, out sharz, out shceny, out shcenz);
            double[] fieldArray = new double[nrec];
            int fieldArrayposition = 0;
            fieldArray[fieldArrayposition++] = nwg;
            fieldArray[fieldArrayposition++] = beam.BeamNumber;
            // Slot 2 is written as 0.0. The section properties then follow in the order listed
            // below, placed by the running index up to slot 16.
            fieldArray[fieldArrayposition++] = 0.0;
            fieldArray[fieldArrayposition++] = area; // Sectional area
            fieldArray[fieldArrayposition++] = ix; // Moment of inertia(torsion)
            fieldArray[fieldArrayposition++] = iy; // Moment of inertia(y)
            fieldArray[fieldArrayposition++] = iz; // Moment of inertia(z)
            fieldArray[fieldArrayposition++] = iyz; // Moment of inertia(yz) 
            fieldArray[fieldArrayposition++] = wxmin; // Minimum torsional section modulus
            fieldArray[fieldArrayposition++] = wymin; // Minimum section modulus about y
            fieldArray[fieldArrayposition++] = wzmin; // Minimum section modulus about z
            fieldArray[fieldArrayposition++] = shary; // Shear area in y direction
            fieldArray[fieldArrayposition++] = sharz; // Shear area in z direction
            fieldArray[fieldArrayposition++] = shceny; // Shear centre offset in y direction
            fieldArray[fieldArrayposition++] = shcenz; // Shear centre offset in z direction
            fieldArray[fieldArrayposition++] = sy; // Static area moment about y
            fieldArray[fieldArrayposition++] = sz; // Static area moment about z

            SIFTool.PRES73("GBEAMG", ref nwg, fieldArray, ref nrec, ref errorCode);
            LogResults(errorCode, "GBEAMG");
            
            return errorCode >= 0;
        }

        public bool AddMaterial(StructureWithResultsBeam beam)
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            int nwg = 9;
            int nrec = 100;
            int errorCode = 0;

            double[] fieldArray = FillOutMisoselFields(beam, nrec, nwg);
            SIFTool.PRES73("MISOSEL", ref nwg, fieldArray, ref nrec, ref errorCode);

            LogResults(errorCode, "MISOSEL");
            return errorCode >= 0;
        }
        
        public static double[] FillOutMisoselFields(StructureWithResultsBeam beam, int nrec, int nwg)
        {
            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            fieldArray[1] = beam.BeamNumber;
            // When there is no Material, defaults are written: Young 210000000000f, Poisson 0.3f
            // and density 0. These float literals widen to double as 210000003072 and about
            // 0.30000001192.
            fieldArray[2] = beam.Material != null ? beam.Material.Young : 210000000000f;
            fieldArray[3] = beam.Material != null ? beam.Material.PoissonsRatio : 0.3f;
            fieldArray[4] = beam.Material != null ? beam.Material.Density : 0;
            fieldArray[5] = 0;
            fieldArray[6] = 0;
            // Slot 7 is 1 only when a material exists and its yield is positive. Slot 8 holds
            // Yield whenever a material exists, and 0 otherwise.
            fieldArray[7] = beam.Material != null && beam.Material.Yield > 0 ? 1 : 0;
            fieldArray[8] = beam.Material != null ? beam.Material.Yield : 0;
            return fieldArray;
        }

        /// <summary>
        /// Denna mapar till Globala riktningar for xyz Tror inte nodeldy har med det att göra
        /// </summary>
        public bool AddGunivec(StructureWithResultsBeam beam)
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            int nwg = 5;
            int nrec = 100;
            int errorCode = 0;

            double[] fieldArray = FillOutGunivecFields(beam, nrec, nwg);
            SIFTool.PRES73("GUNIVEC", ref nwg, fieldArray, ref nrec, ref errorCode);
            LogResults(errorCode, "GUNIVEC");
            
            return errorCode >= 0;
        }

        public static double[] FillOutGunivecFields(StructureWithResultsBeam beam, int nrec, int nwg)
        {
            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            fieldArray[1] = beam.BeamNumber;
            // The beam's DirectionalCosine components are copied as they are; no normalisation is
            // done here.
            fieldArray[2] = beam.DirectionalCosine.X;
            fieldArray[3] = beam.DirectionalCosine.Y;
            fieldArray[4] = beam.DirectionalCosine.Z;
            return fieldArray;
        }

        /// <summary>
        /// Writes a constant RDIELCOR record with slots 1, 5 and 7 set and every other slot zero;
        /// it uses no model data.
        /// </summary>
        public bool AddFakeRdielcor()
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            int nwg = 8;
            int nrec = 100;
            int errorCode = 0;

            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            fieldArray[1] = 15;
            fieldArray[5] = -1;
            fieldArray[7] = 1;
            SIFTool.PRES73("RDIELCOR", ref nwg, fieldArray, ref nrec, ref errorCode);
            LogResults(errorCode, "RDIELCOR");

            return errorCode >= 0;
        }

        /// <summary>
        /// Slots 7 to 20 hold three positions, each a position number followed by global x, y and
        /// z, for the start node, the midpoint and the end node. Slots 21 to 29 then hold the
        /// rotation matrix column by column: M11, M21, M31, then M12 and onward.
        /// </summary>
        public bool AddRdPoints(StructureWithResultsBeam beam, StructureWithResultsNode[] nodes)
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            int nwg = 30;
            int nrec = 100;
            int errorCode = 0;
            
            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            fieldArray[1] = 1; // 1 for beams (maybe must start with 1 because first beam start with number 1?)
            fieldArray[2] = beam.BeamNumber;
            fieldArray[3] = 15; // Element group
            fieldArray[4] = 15; // Number of position within element
            fieldArray[5] = 3; // Number of values for each result
            fieldArray[6] = 10103;
            fieldArray[7] = 1; // Position number 1 is at Xi = -1
            fieldArray[8] = 0; // Coordinates
            fieldArray[9] = 1; // 1 = Global / 0 = Local: Determines if you use local or global coordinates in the structure model
            // Each FindNodeCoordinates call rescans nodes. Counting the midpoint and rotation
            // lookups, one beam triggers 14 scans, so the cost grows with beams times nodes.
            fieldArray[10] = FindNodeCoordinates(beam.StartNode, nodes).X;
            fieldArray[11] = FindNodeCoordinates(beam.StartNode, nodes).Y;
            fieldArray[12] = FindNodeCoordinates(beam.StartNode, nodes).Z;
            fieldArray[13] = 2; // Position number
            fieldArray[14] = GetStartEndCoordinateMeanValue(beam, nodes).X;
            fieldArray[15] = GetStartEndCoordinateMeanValue(beam, nodes).Y;
            fieldArray[16] = GetStartEndCoordinateMeanValue(beam, nodes).Z;
            fieldArray[17] = 3; // Position number
            fieldArray[18] = FindNodeCoordinates(beam.EndNode, nodes).X;
            fieldArray[19] = FindNodeCoordinates(beam.EndNode, nodes).Y;
            fieldArray[20] = FindNodeCoordinates(beam.EndNode, nodes).Z;

            Vector3D StartNode = new Vector3D();
            Vector3D TzOrnt = new Vector3D();
            Vector3D EndNode = new Vector3D();
            // The beam's DirectionalCosine becomes the orientation vector that, with the start and
            // end points, builds the rotation matrix.
            Vector3D startNodeAsVector3D = new Vector3D(beam.DirectionalCosine.X, beam.DirectionalCosine.Y, beam.DirectionalCosine.Z);

            // "Tzornt" here i interpiterate tzOrnt as y_orient
            Matrix3D rotationMatrix = Transformation.CreateRotationMatrixFromStartAndEndNodeAndTzornt(NodeToPoint3D(FindNodeCoordinates(beam.StartNode, nodes)), NodeToPoint3D(FindNodeCoordinates(beam.EndNode, nodes)), startNodeAsVector3D, out StartNode, out EndNode, out TzOrnt);

            // Each matrix entry passes through GetZeroValueInsteadOfNan, so a NaN is written as 0
            // and triggers a warning for that entry.
            fieldArray[21] = GetZeroValueInsteadOfNan(rotationMatrix.M11, beam, startNodeAsVector3D);
            fieldArray[22] = GetZeroValueInsteadOfNan(rotationMatrix.M21, beam, startNodeAsVector3D);
            fieldArray[23] = GetZeroValueInsteadOfNan(rotationMatrix.M31, beam, startNodeAsVector3D);
            fieldArray[24] = GetZeroValueInsteadOfNan(rotationMatrix.M12, beam, startNodeAsVector3D);
            fieldArray[25] = GetZeroValueInsteadOfNan(rotationMatrix.M22, beam, startNodeAsVector3D);
            fieldArray[26] = GetZeroValueInsteadOfNan(rotationMatrix.M32, beam, startNodeAsVector3D);
            fieldArray[27] = GetZeroValueInsteadOfNan(rotationMatrix.M13, beam, startNodeAsVector3D);
            fieldArray[28] = GetZeroValueInsteadOfNan(rotationMatrix.M23, beam, startNodeAsVector3D);
            fieldArray[29] = GetZeroValueInsteadOfNan(rotationMatrix.M33, beam, startNodeAsVector3D);

            SIFTool.PRES73("RDPOINTS", ref nwg, fieldArray, ref nrec, ref errorCode);
            LogResults(errorCode, "RDPOINTS");
            
            return errorCode >= 0;
        }

        /// <summary>
        /// Prints three console lines and a debug log line per NaN value, so a beam whose nine
        /// matrix entries are all NaN repeats the warning nine times.
        /// </summary>
        public double GetZeroValueInsteadOfNan(double number, StructureWithResultsBeam beam, Vector3D vector3D)
        {
            if (Double.IsNaN(number))
            {
                Console.WriteLine("Warning some numbers are not a number!  " + beam.BeamNumber);
                Console.WriteLine("startnode " + beam.StartNode + "endnode " + beam.EndNode + " ");
                Console.WriteLine(vector3D.ToString());
                Log.DebugFormat("Problem transforming to global coordinates for beam {0}", beam.BeamNumber);
                return 0;
            }
            return number;
        }
        /// <summary>
        /// Converter passes Beam.Length here, matching the one RDPOINTS record per beam that it
        /// writes afterwards.
        /// </summary>
        public bool AddRdPointsHeader(int numberOfRdPoints)
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            int errorCode = 0;
            // Entry 0 is 1 and entry 1 is the number of RDPOINTS records.
            int[] pntab = new int[2];
            pntab[0] = 1;
            pntab[1] = numberOfRdPoints;

            // The same level value 2 is passed to PTAB73 for the RVFORCES table in
            // AddTheMagicMinusFourRvforceCard.
            int encode = 2;
            SIFTool.PTAB73("RDPOINTS", pntab, ref encode, ref errorCode);
            LogResults(errorCode, "RDPOINTS");
            
            return errorCode >= 0;
        }

        /// <summary>
        /// A null node makes the property access throw, and the catch turns that into the origin
        /// point.
        /// </summary>
        public static Point3D NodeToPoint3D(StructureWithResultsNode node)
        {
            try
            {
                return new Point3D(node.X, node.Y, node.Z);
            }
            catch (Exception)
            {
                return new Point3D(0, 0, 0);
            }
        }
        
        /// <summary>
        /// If one lookup misses, FindNodeCoordinates returns an origin node, so the mean becomes
        /// half of the other point: start (2, 4, 6) with a missing end gives (1, 2, 3). The catch
        /// handles a null beam by returning the origin.
        /// </summary>
        public StructureWithResultsNode GetStartEndCoordinateMeanValue(StructureWithResultsBeam beam, StructureWithResultsNode[] nodes)
        {
            try
            {
                StructureWithResultsNode node1 = FindNodeCoordinates(beam.StartNode, nodes);
                StructureWithResultsNode node2 = FindNodeCoordinates(beam.EndNode, nodes);
                StructureWithResultsNode meanNode = new StructureWithResultsNode();
                meanNode.X = (node1.X + node2.X) / 2;
                meanNode.Y = (node1.Y + node2.Y) / 2;
                meanNode.Z = (node1.Z + node2.Z) / 2;
                return meanNode;
            }
            catch (Exception)
            {

            }
            StructureWithResultsNode badreturn = new StructureWithResultsNode();
            badreturn.X = 0;
            badreturn.Y = 0;
            badreturn.Z = 0;
            return badreturn;
        }

        /// <summary>
        /// Scans in order and returns the first node whose number matches, so with duplicate
        /// numbers the earliest one wins. A miss, or an exception such as from a null nodes
        /// sequence, returns a new node at the origin, which cannot be told apart from a real node
        /// there.
        /// </summary>
        public StructureWithResultsNode FindNodeCoordinates(int nodeNumber, System.Collections.Generic.IEnumerable<StructureWithResultsNode> nodes)
        {
            try
            {
                foreach (StructureWithResultsNode node in nodes)
                {
                    if (node.NodeNumber == nodeNumber)
                    {
                        return node;
                    }
                }
            }
            catch(Exception)
            {

            }
            StructureWithResultsNode badreturn = new StructureWithResultsNode();
            badreturn.X = 0;
            badreturn.Y = 0;
            badreturn.Z = 0;
            return badreturn;
        }

        /// <summary>
        /// Unlike the other PRES73 methods, this writes no debug line and does not call LogResults;
        /// only the returned bool shows the status.
        /// </summary>
        public bool AddRvForces(double loadcaseNumber, StructureWithResultsResultsTimeStepsBeam beam)
        {
            int nwg = 23;
            int nrec = 100;
            int errorCode = 0;
            double[] fieldArray = FillOutRvForcesFields(loadcaseNumber, beam, nwg, nrec);
            SIFTool.PRES73("RVFORCES", ref nwg, fieldArray, ref nrec, ref errorCode);
            return errorCode >= 0;
        }

        /// <summary>
        /// Slots 5 to 22 hold three positions of six values each: start, the mean of start and end,
        /// and end. Fy and My are negated at every position, so start Fy 10 and end Fy 20 give -10,
        /// -15 and -20 in slots 6, 12 and 18.
        /// </summary>
        public static double[] FillOutRvForcesFields(double loadcaseNumber, StructureWithResultsResultsTimeStepsBeam beam, int nwg, int nrec)
        {
            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            // Adding 1 matches AddRdResRef, so a time step numbered 0 refers to result case 1 in
            // both records.
            fieldArray[1] = loadcaseNumber + 1; // Result case number (min 1) Numrerar sig sjalv fraan 1 har!
            fieldArray[2] = beam.BeamNumber; // Element group/collapse element number
            fieldArray[3] = 1; // Number of collapse element
            fieldArray[4] = 15; // Number of position within element
            fieldArray[5] = beam.StartResult.Fx; // Normal force
            fieldArray[6] = -beam.StartResult.Fy; // Shear force (main direction)
            fieldArray[7] = beam.StartResult.Fz; // Shear force (minor direction)
            fieldArray[8] = beam.StartResult.Mx; // Torsional/bending moment
            fieldArray[9] = -beam.StartResult.My; // Bending moment
            fieldArray[10] = beam.StartResult.Mz; // Bending moment

            fieldArray[11] = (beam.StartResult.Fx + beam.EndResult.Fx) / 2; // Normal force
            fieldArray[12] = -(beam.StartResult.Fy + beam.EndResult.Fy)/2; // Shear force (main direction)
            fieldArray[13] = (beam.StartResult.Fz + beam.EndResult.Fz)/2; // Shear force (minor direction)
            fieldArray[14] = (beam.StartResult.Mx + beam.EndResult.Mx)/2; // Torsional/bending moment
            fieldArray[15] = -(beam.StartResult.My + beam.EndResult.My)/2; // Bending moment
            fieldArray[16] = (beam.StartResult.Mz + beam.EndResult.Mz)/2; // Bending moment

            fieldArray[17] = beam.EndResult.Fx; // Normal force
            fieldArray[18] = -beam.EndResult.Fy; // Shear force (main direction)
            fieldArray[19] = beam.EndResult.Fz; // Shear force (minor direction)
            fieldArray[20] = beam.EndResult.Mx; // Torsional/bending moment
            fieldArray[21] = -beam.EndResult.My; // Bending moment
            fieldArray[22] = beam.EndResult.Mz; // Bending moment
            return fieldArray;
        }
        

        /// <summary>
        /// Writes a constant RDFORCES record that uses no model data. Converter writes it once,
        /// after the RDRESREF records and before the RVFORCES pointer table.
        /// </summary>
        public bool AddFakeRdForces()
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            int nwg = 9;
            int nrec = 100;
            int errorCode = 0;

            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            fieldArray[1] = 15;
            fieldArray[2] = 6;
            fieldArray[3] = 1;
            fieldArray[4] = 2;
            fieldArray[5] = 3;
            fieldArray[6] = 10;
            fieldArray[7] = 11;
            fieldArray[8] = 12;
            SIFTool.PRES73("RDFORCES", ref nwg, fieldArray, ref nrec, ref errorCode);
            LogResults(errorCode, "RDFORCES");

            return errorCode >= 0;
        }

        /// <summary>
        /// String.Replace is case-sensitive, so for "model.sif" both arguments are the same name.
        /// Any exception from the conversion is caught and reported as false.
        /// </summary>
        public static bool ConvertSinToSif(string sifFile)
        {
            try
            {
                SifToolStartUp.ConvertSin2Sif(sifFile, sifFile.Replace(".SIF", ".SIN"), 0);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Splits a full path so that "out/model.SIF" becomes the folder "out" plus a separator and
        /// the name "model.SIN". A name without an upper-case ".SIF" passes through unchanged.
        /// </summary>
        public bool OpenNewSifFile(string folderAndFileName)
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            string outputFileName = Path.GetFileName(folderAndFileName);
            if (outputFileName != null)
            {
                string appendedSin = outputFileName.Replace(".SIF", ".SIN");
                string firstPath = Path.GetDirectoryName(folderAndFileName) + Path.DirectorySeparatorChar;
                return OpenNewSifFile(firstPath, appendedSin);
            }
            return false;
        }
        
        /// <summary>
        /// Writes the RVFORCES pointer table as {time steps, beams} at level 2. Converter calls it
        /// after RDFORCES and before the RVFORCES records; the status is only logged, not returned.
        /// </summary>
        public void AddTheMagicMinusFourRvforceCard(int numberOfLoadcases, int length)
        {
            int errorCode = 0;
            int[] pntab = new int[2];
            pntab[0] = numberOfLoadcases; // "Number of results"
            pntab[1] = length; // "Number of  elements" - its "length" in this context but I did not want to change the parameter name
            int topLevel = 2;
            SIFTool.PTAB73("RVFORCES", pntab, ref topLevel, ref errorCode);
            LogResults(errorCode, "RVFORCES - magic");
        }

        /// <summary>
        /// Writes a constant HIERARCH record; Converter writes it right after IDENT and before any
        /// node.
        /// </summary>
        public bool AddHierarchCard()
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            int nwg = 8;
            int nrec = 100;
            int errorCode = 0;

            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            fieldArray[1] = 1;
            fieldArray[2] = 1;
            fieldArray[3] = 1;
            fieldArray[4] = 1;
            fieldArray[5] = 0;
            fieldArray[6] = 0;
            fieldArray[7] = 0;
            SIFTool.PRES73("HIERARCH", ref nwg, fieldArray, ref nrec, ref errorCode);
            LogResults(errorCode, "HIERARCH");
            
            return errorCode >= 0;
        }

        /// <summary>
        /// Writes a constant IDENT record, the first record Converter writes after opening the
        /// file.
        /// </summary>
        public bool AddIdentCard()
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            int nwg = 5;
            int nrec = 100;
            int errorCode = 0;

            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            fieldArray[1] = 2;
            fieldArray[2] = 1;
            fieldArray[3] = 3;
            fieldArray[4] = 0;
            SIFTool.PRES73("IDENT", ref nwg, fieldArray, ref nrec, ref errorCode);
            LogResults(errorCode, "IDENT");

            return errorCode >= 0;
        }

        /// <summary>
        /// Negative codes go to the debug log and positive codes to the info log; zero logs
        /// nothing.
        /// </summary>
        public void LogResults(int errorCode, string item)
        {
            if (errorCode < 0)
            {
                Log.DebugFormat("Siftool "+item+" returned error code {0} ", errorCode);
            }
            if (errorCode > 0)
            {
                Log.InfoFormat("Siftool "+item+" returned error code {0} ", errorCode);
            }
        }
        
        /// <param name="waveDirection">Measured in degrees from north clockwise</param>
        public bool AddRdResRef(int resultCaseNumber, double time, double waveDirection, double waterDepth, double waveHeight)
        {
            // Slot 1 is the result case number plus 1. time, waveDirection, waterDepth and
            // waveHeight sit in slots 12, 15, 18 and 24 between constant slots, and Converter
            // passes 0 for the last three.
            int nwg = 25;
            int nrec = 100;
            int errorCode = 0;

            double[] fieldArray = new double[nrec];
            fieldArray[0] = nwg;
            fieldArray[1] = (resultCaseNumber + 1); // Result case number (min 1)
            fieldArray[2] = 1;
            fieldArray[3] = 1;
            fieldArray[4] = 0;
            fieldArray[5] = 0;
            fieldArray[6] = 6;
            fieldArray[7] = 1;
            fieldArray[8] = 1;
            fieldArray[9] = 0;
            fieldArray[10] = 2;
            fieldArray[11] = 1;
            fieldArray[12] = time; // Time (unit second)
            fieldArray[13] = 5;
            fieldArray[14] = 1;
            fieldArray[15] = waveDirection; // Wave direction / wind direction ?
            fieldArray[16] = 8;
            fieldArray[17] = 1;
            fieldArray[18] = waterDepth; //metre, waveDepth
            fieldArray[19] = 17;
            fieldArray[20] = 1;
            fieldArray[21] = 0;
            fieldArray[22] = 6;
            fieldArray[23] = 1;
            fieldArray[24] = waveHeight; // metre, waveHeight
            
            SIFTool.PRES73("RDRESREF", ref nwg, fieldArray, ref nrec, ref errorCode);
            LogResults(errorCode, "RDRESREF");

            return errorCode >= 0;
        }

        /// <summary>
        /// PSEL73 receives _pSelDummy by reference. Unlike the Add methods, its status is returned
        /// but not logged.
        /// </summary>
        public bool SavePointerTable()
        {
            Log.DebugFormat("{0}", MethodInfo.GetCurrentMethod());
            
            int errorCode = 0;
            SIFTool.PSEL73(ref _pSelDummy, ref errorCode);

            return errorCode >= 0;
        }
    }
}
