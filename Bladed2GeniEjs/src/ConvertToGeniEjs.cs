/*
 * Turns a Bladed structure file into a script of point, pipe section, material and beam
 * statements. The ConvertFile overloads all funnel into the one that takes string-array materials.
 * That overload calls GetListOfBeams, which uses ReadInputFile to read nodes, materials and
 * per-element tables into Beam objects and a list of distinct pipe section texts. It then calls
 * WriteToGeniJs, which emits flooding, materials, points, sections and beams in that order.
 * Materials given by the caller replace those read from the file, while a null or empty list keeps
 * the file's own. ConvertFile logs failures and returns false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Media3D;
using log4net;
using Logger;
using MathHelper;
using StructureWithResults;

namespace Bladed2GeniEjs
{
    public static class ConvertToGeniEjs
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///     Converts from bladed to geni. Pass bladed file and a new path+filename for geni.
        /// </summary>
        /// <param name="bladedFile">path to an existing structure.dat of Bladed file.</param>
        /// <param name="geniEjsFile">path to the new geni file that will be created</param>
        /// <returns>True is the file have been created, false if there was an error.</returns>
        public static bool ConvertFile(string bladedFile, string geniEjsFile)
        {
            // An empty list makes the string-array overload keep the materials read from the input
            // file.
            var materials = new List<StructureWithResultsBeamMaterial>();
            return ConvertFile(bladedFile, materials, geniEjsFile);
        }

        /// <summary>
        ///     Converts from bladed to geni. Pass bladed file, material list and a new path+filename for geni.
        /// </summary>
        /// <param name="bladedFile">path to an existing structure.dat of Bladed file.</param>
        /// <param name="materials">material list </param>
        /// <param name="geniEjsFile">path to the new geni file that will be created</param>
        /// <returns>True is the file have been created, false if there was an error.</returns>
        public static bool ConvertFile(string bladedFile, IEnumerable<StructureWithResultsBeamMaterial> materials,
                                       string geniEjsFile)
        {
            var materialArray = new List<string[]>();
            foreach(var material in materials)
            {
                // The field order name, density, Young's modulus, shear modulus, yield is what
                // WriteMaterials reads back by index; Poisson's ratio is turned into shear here
                // and back into a ratio when writing.
                string[] item = new []{
                                        material.Name,
                                        material.Density.ToString(CultureInfo.InvariantCulture),
                                        material.Young.ToString(CultureInfo.InvariantCulture),
                                        GetShear(material.Young, material.PoissonsRatio).ToString(CultureInfo.InvariantCulture),
                                        material.Yield.ToString(CultureInfo.InvariantCulture)
                                       
                                      };
                materialArray.Add(item);
            }
            return ConvertFile(bladedFile, materialArray, geniEjsFile);
        }

        /// <summary>
        ///     Converts from bladed to geni. Pass bladed file, material list and a new path+filename for geni.
        /// </summary>
        /// <param name="bladedFile">path to an existing structure.dat of Bladed file.</param>
        /// <param name="materials">material list </param>
        /// <param name="geniEjsFile">path to the new geni file that will be created</param>
        /// <returns>True is the file have been created, false if there was an error.</returns>
        public static bool ConvertFile(string bladedFile, List<string[]> materials, string geniEjsFile)
        {
            try
            {
                // Filled by GetListOfBeams with distinct section texts; their order fixes the
                // bladedPipe numbers that each Beam refers to.
                var listOfBeams = new List<Beam>();
                var uniqueDiameterThicknesList = new List<string>();
                List<Double[]> nodes;
                List<string[]> loadedMaterials;
                if (GetListOfBeams(bladedFile, uniqueDiameterThicknesList, listOfBeams, out loadedMaterials, out nodes))
                {
                    // Caller materials are used whenever there is at least one; otherwise the
                    // materials parsed from the NOMATS block are written.
                    if (materials == null || materials.Count == 0)
                    {
                        WriteToGeniJs(geniEjsFile, listOfBeams, uniqueDiameterThicknesList, loadedMaterials, nodes);
                    }
                    else
                    {
                        WriteToGeniJs(geniEjsFile, listOfBeams, uniqueDiameterThicknesList, materials, nodes);
                    }
                    
                }
                else
                {
                    return false;
                }
            }
            catch(Exception e)
            {
                // WriteToGeniJs rethrows after logging, so write failures also end up here and
                // become false.
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                Console.WriteLine(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shear modulus from G = E / (2(1 + v)); for E = 210000 and v = 0.3 this gives 210000 /
        /// 2.6 ≈ 80769.23. A ratio within 1e-6 of zero yields 0 instead of E/2, which
        /// GetPoissionsRation later turns back into a ratio of 0.
        /// </summary>
        private static double GetShear(double young, double poissons)
        {
            if (Math.Abs(poissons - 0.00) < 0.000001)
            {
                return 0.00;
            }

            double shear = young/((poissons + 1.0)*2);
            return shear;
        }

        /// <summary>
        /// Inverse of GetShear, v = E / (2G) - 1: E = 210000 and G = 80769.23 give about 0.3. A
        /// shear modulus within 1e-6 of zero gives 0. A negative result, which happens when G is
        /// larger than E/2, is logged as an error and also gives 0.
        /// </summary>
        private static  double GetPoissionsRation(double young, double shearModulus)
        {
            if (Math.Abs(shearModulus - 0.00) < 0.000001)
            {
                return 0.00;
            }
            double poissons = young/(2*shearModulus) - 1.0;
            if(poissons < 0)
            {
                Log.ErrorFormat("PoissonsRation is wrong: {0}. Calculated from Youngs: {1} and Shear: {2}. Set to 0!", poissons, young, shearModulus);
                return 0.0;
            }
            return poissons;
        }


        /// <summary>
        ///     As below, and also gives the support points: the node numbers the project file lists on its
        ///     FOUNDS line (null when it has none).
        /// </summary>
        public static bool GetListOfBeams(string bladedProjectFile, List<string> uniqueDiameterThicknesList,
                                          List<Beam> listOfBeams, out List<string[]> materials,
                                          out List<Double[]> nodes, out List<double> supportPoints)
        {
            // Read in its own pass over the file before the member tables; it is also null when a
            // value on that line does not parse, and the member read below runs whatever this
            // returns.
            supportPoints = ReadInputFile.GetMembersOfSingleLineNumberList(bladedProjectFile, "FOUNDS");
            return GetListOfBeams(bladedProjectFile, uniqueDiameterThicknesList, listOfBeams, out materials, out nodes);
        }

        /// <summary>
        ///     This will extract the needed informaiton from the bladed file.
        /// </summary>
        /// <param name="bladedProjectFile">Path to the bladed structure.dat file</param>
        /// <param name="uniqueDiameterThicknesList">A pointer to a list of string defining unique thickness/diameters from bladed</param>
        /// <param name="listOfBeams">a pointer to a list of all the beams from bladed</param>
        /// <param name="nodes">A list of all the nodes in bladed</param>
        /// <param name="materials">The list of materials in bladed</param>
        public static bool GetListOfBeams(string bladedProjectFile, List<string> uniqueDiameterThicknesList,
                                          List<Beam> listOfBeams, out List<string[]> materials,
                                          out List<Double[]> nodes)
        {
            // Every table is a separate pass over the file, and rows are matched by position: row
            // i of ELSTNS, TDIAM, WALLTHICK, TOWMGT, TZORNT and FLOODED, and the MATERIAL token at
            // 2i, all describe element i + 1. A table that is missing, shorter than ELSTNS or
            // holding a row that failed to parse throws inside the loop, and the method then
            // returns false.
            try
            {
                var materialNameList = ReadInputFile.GetMembersOfSingleLineList(bladedProjectFile, "MATERIAL");
                materials = ReadInputFile.GetMaterials(bladedProjectFile);
                nodes = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "TCLOCAL", 3);
                var elementNodeNumbers = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "ELSTNS", 2);
                var wallThickness = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "WALLTHICK", 2);
                var diameters = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "TDIAM", 2);
                var marineGrowth = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "TOWMGT", 2);
                var directionalCosines = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "TZORNT", 3);
                var floodedInformation = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "FLOODED", 2);
                // Without an ELSTNS block there are no elements, so the loop is skipped and true
                // is returned with no beams.
                if(elementNodeNumbers == null)
                {
                    elementNodeNumbers = new List<double[]>();
                }

                for(int i = 0; i < elementNodeNumbers.Count; i++)
                {
                    // Only the start diameter and start thickness name the section, so a conical
                    // member gets the section of its start end; equal texts share one entry, e.g.
                    // 6 and 0.05 give PipeSection(6m, 0.05m);.
                    string pipeSectionText = string.Format("PipeSection({0}m, {1}m);", 
                        diameters[i][0].ToString(CultureInfo.InvariantCulture), 
                        wallThickness[i][0].ToString(CultureInfo.InvariantCulture)
                        );
                    if(uniqueDiameterThicknesList.Contains(pipeSectionText) == false)
                    {
                        uniqueDiameterThicknesList.Add(pipeSectionText);
                    }

                    double[] entry = elementNodeNumbers[i];
                    // ELSTNS holds 1-based node numbers, hence the - 1 into the TCLOCAL rows;
                    // WriteNodes numbers points from 1 in the same order, so bladedPoint{n} is
                    // this node. Convert.ToInt32 rounds the stored double to the nearest integer.
                    var startNode = new Point3D(nodes[Convert.ToInt32(entry[0] - 1)][0],
                                                nodes[Convert.ToInt32(entry[0] - 1)][1],
                                                nodes[Convert.ToInt32(entry[0] - 1)][2]);
                    var endNode = new Point3D(nodes[Convert.ToInt32(entry[1] - 1)][0],
                                              nodes[Convert.ToInt32(entry[1] - 1)][1],
                                              nodes[Convert.ToInt32(entry[1] - 1)][2]);
                    Vector3D yVector;
                    Vector3D xVector;
                    Vector3D zVector;
                    // The TZORNT row for this element is passed as a vector together with both end
                    // points, and the rotation matrix and three local axes come back from the
                    // helper.
                    var rotMatrix = Transformation.CreateRotationMatrixFromStartAndEndNodeAndTzornt(startNode, endNode, new Vector3D(directionalCosines[i][0], directionalCosines[i][1], directionalCosines[i][2]), out xVector, out yVector, out zVector);

                    listOfBeams.Add(new Beam
                                    {
                                        BeamNumber = i + 1,
                                        MaterialName = materialNameList[i*2],
                                        StartNode = startNode,
                                        EndNode = endNode,
                                        YAxisLocalCoordinates = yVector,
                                        XAxisLocalCoordinates = xVector,
                                        ZAxisLocalCoordinates = zVector,
                                        DirectionalCosineZ = directionalCosines[i],
                                        RotationMatrixToGlobalCoordinates = rotMatrix,
                                        StartNodeNumber = Convert.ToInt32(entry[0]),
                                        EndNodeNumber = Convert.ToInt32(entry[1]),
                                        StartDiameter = diameters[i][0],
                                        EndDiameter = diameters[i][1],
                                        StartThickness = wallThickness[i][0],
                                        EndThickness = wallThickness[i][1],
                                        IsConical = Math.Abs(diameters[i][0] - diameters[i][1]) > 0.01,
                                        PipeSectionNumber = Convert.ToInt32(uniqueDiameterThicknesList.IndexOf(pipeSectionText) +1),
                                        StartMarineGrowth = marineGrowth[i][0],
                                        EndMarineGrowth = marineGrowth[i][1],
                                        Flooded = Math.Abs(floodedInformation[i][0] - - 1.0) < 0.01
                                    });
                }
                return true;
            }

            catch(Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                Console.WriteLine(e);
                // Out parameters must be assigned on every path, so callers get null for both
                // along with false; beams added before the failure stay in listOfBeams.
                materials = null;
                nodes = null;
                return false;
            }
        }

        /// <summary>
        /// This method will create the writelines and write it to file
        /// </summary>
        /// <param name="geniEjsFile">file to write to</param>
        /// <param name="listOfBeams">The list of bladed beams</param>
        /// <param name="uniqueDiameterThicknesList">the diameter/thickness definitions</param>
        /// <param name="materials">The materials.</param>
        /// <param name="nodes">The nodes in the model</param>
        public static void WriteToGeniJs(string geniEjsFile, List<Beam> listOfBeams, List<string> uniqueDiameterThicknesList, List<string[]> materials,
                                         List<double[]> nodes)
        {
            try
            {
                // With no node list nothing is written and no file is opened.
                if (nodes != null)
                {
                    // An existing file is overwritten. The order below matters, because each later
                    // block refers to names made by an earlier one: bladedFlooded, material names,
                    // bladedPoint and bladedPipe variables.
                    using (StreamWriter writer = new StreamWriter(geniEjsFile, false))
                    {
                        writer.WriteLine("bladedFlooded = Flooding(1);");
                        WriteMaterials(writer, materials);
                        WriteNodes(writer, nodes);
                        WritePipeDefinitions(writer, uniqueDiameterThicknesList);
                        WriteBeams(writer, listOfBeams);
                    }
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodInfo.GetCurrentMethod(), e);
                Console.WriteLine(e);
                // Rethrown after logging so that ConvertFile can catch it and report false.
                throw e;
            }
        }

        private static void WriteMaterials(StreamWriter writer, IEnumerable<string[]> materials)
        {
            foreach (var material in materials)
            {
                // Each entry needs at least four fields (name, density, Young's modulus, shear
                // modulus); values are rounded to four decimals first, so Poisson's ratio is
                // computed from the rounded moduli.
                var density = Math.Round(Convert.ToDouble(material[1], CultureInfo.InvariantCulture), 4);
                var youngs = Math.Round(Convert.ToDouble(material[2], CultureInfo.InvariantCulture), 4);
                var shear = Math.Round(Convert.ToDouble(material[3], CultureInfo.InvariantCulture), 4);
                double yield = 0.00;
                // Only an entry with exactly five fields carries a yield value; any other count
                // writes a yield of 0.
                if (material.Count() == 5)
                {
                    yield = Math.Round(Convert.ToDouble(material[4], CultureInfo.InvariantCulture), 4);
                }
                var poissons = GetPoissionsRation(youngs, shear);
                // The arguments go out as yield, density, Young's modulus and Poisson's ratio
                // followed by two fixed constants; the name gets the same cleaning as in
                // WriteBeams so beam assignments match it.
                writer.WriteLine("{0} = MaterialLinear({1}, {2}, {3}, {4}, {5}, {6});", 
                                GetNameThatIsAllowedInGeniE(material[0].ToString(CultureInfo.InvariantCulture)), 
                                yield.ToString(CultureInfo.InvariantCulture),
                                density.ToString(CultureInfo.InvariantCulture),
                                youngs.ToString(CultureInfo.InvariantCulture),
                                poissons.ToString(CultureInfo.InvariantCulture),
                                "0.000012", "0.03");
            }
        }

        private static void WriteBeams(StreamWriter writer, IEnumerable<Beam> beams)
        {
            foreach (var beam in beams)
            {
                // Emitted before the Beam statement so this section is the default when the beam
                // is created.
                writer.WriteLine("bladedPipe{0}.setDefault();", beam.PipeSectionNumber);
                writer.WriteLine("bladed{0} = Beam(bladedPoint{1}, bladedPoint{2});", beam.BeamNumber,
                                 beam.StartNodeNumber, beam.EndNodeNumber);
                writer.WriteLine("bladed{0}.material = {1};", beam.BeamNumber, GetNameThatIsAllowedInGeniE(beam.MaterialName)); 
                // The raw TZORNT row is written as the local Z vector, not the computed
                // ZAxisLocalCoordinates.
                writer.WriteLine("bladed{0}.setLocalZ(Vector3d({1} m, {2} m, {3} m));", beam.BeamNumber, beam.DirectionalCosineZ[0].ToString(CultureInfo.InvariantCulture), beam.DirectionalCosineZ[1].ToString(CultureInfo.InvariantCulture), beam.DirectionalCosineZ[2].ToString(CultureInfo.InvariantCulture));
                if (beam.Flooded)
                {
                    writer.WriteLine("bladed{0}.flooding = bladedFlooded;", beam.BeamNumber);
                }
            }
        }

        /// <summary>
        /// Drops spaces and dots, e.g. 'Steel S355 1.0' becomes SteelS35510; both material
        /// definitions and beam assignments use it so the two agree.
        /// </summary>
        private static string GetNameThatIsAllowedInGeniE(string inputString)
        {
            return inputString.Replace(" ", "").Replace(".", "");
        }

        private static void WritePipeDefinitions(StreamWriter writer, List<string> uniqueDiameterThicknesList)
        {

            for (int i = 0; i < uniqueDiameterThicknesList.Count; i++)
            {
                // Numbered from 1 in list order to match PipeSectionNumber; each stored text
                // already ends with a semicolon.
                writer.WriteLine("bladedPipe{0} = {1}", i + 1,
                                 uniqueDiameterThicknesList[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        private static void WriteNodes(StreamWriter writer, IEnumerable<Double[]> nodes)
        {
            // Starts at 1 to match the 1-based ELSTNS node numbers used for beam ends.
            int nodeNumber = 1;
            foreach (var node in nodes)
            {
                writer.WriteLine("bladedPoint{0} = Point({1}m, {2}m, {3}m);", nodeNumber++,
                                 node[0].ToString(CultureInfo.InvariantCulture),
                                 node[1].ToString(CultureInfo.InvariantCulture),
                                 node[2].ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
