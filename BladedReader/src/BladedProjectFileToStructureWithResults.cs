/*
 * Builds a structural model of beams, nodes and load results from a Bladed project file and a
 * Bladed load file, and can write that model to XML or read one back. The project file is read by
 * keyword sections through ReadInputFile to produce beams and nodes. Both arrays then go to a
 * BladedFile opened on the load file, which yields the load case results. Beam materials come
 * either from a caller's list or from the project file. Both sources pass through the same
 * string-array layout before becoming material objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using BladedLoadFileConverter;
using Bladed2GeniEjs;
using Logger;
using log4net;
using StructureWithResults;

namespace BladedReader
{
    public static class BladedProjectFileToStructureWithResults
    {
        private static readonly ILog Log = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns the result of SerializeStructure, or false if building or writing the model
        /// throws; the exception is logged and not rethrown.
        /// </summary>
        public static bool ConvertToXml(string bladedProjectFile, string bladedLoadFile, string outputXml)
        {
            try
            {
                return Serializer.SerializeStructure(ConvertToXml(bladedProjectFile, bladedLoadFile),
                    outputXml);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                return false;
            }
        }

        /// <summary>
        /// An empty material list makes the beam conversion read materials from the project file
        /// itself.
        /// </summary>
        public static StructureWithResults.StructureWithResults ConvertToXml(string bladedProjectFile, string bladedLoadFile)
        {
            var materials = new List<StructureWithResultsBeamMaterial>();
            return ConvertToXml(bladedProjectFile, materials, bladedLoadFile);
        }

        /// <summary>
        /// Unlike the bool overload, this one logs and then rethrows, so callers see the original
        /// exception.
        /// </summary>
        public static StructureWithResults.StructureWithResults ConvertToXml(string bladedProjectFile, List<StructureWithResultsBeamMaterial> materials,
            string bladedLoadFile)
        {
            try
            {
                var bladedDamageFileObj = new BladedFile(bladedLoadFile);

                var beams = ConvertBladedElementsToBeams(bladedProjectFile, materials);
                var nodes = ConvertBladedNodesToXml(bladedProjectFile);

                // Beams and nodes are passed in so the load results are built against the same
                // numbering used in the model.
                var loadCaseResults = bladedDamageFileObj.GetLoadDataResultsTimeStepFromBladedLoadFile(beams, nodes);

                var model = new StructureWithResults.StructureWithResults
                {
                    Node = nodes,
                    Beam = beams,
                    Results = loadCaseResults
                };

                return model;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
                throw;
            }
        }

        private static StructureWithResultsBeam[] ConvertBladedElementsToBeams(string bladedProjectFile, List<StructureWithResultsBeamMaterial> materialsInputList)
        {
            // Each ELSTNS row gives the start and end node of one element, and its row count sets
            // the beam count. The wall thickness, diameter and orientation tables are read by the
            // same position, so they need at least as many rows.
            var points = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "ELSTNS", 2);
            var wallThick = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "WALLTHICK", 2);
            var diameters = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "TDIAM", 2);
            var offsets = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "TZORNT", 3);
            // Material names are taken from the odd positions of this list: index 1 for beam 1,
            // index 3 for beam 2, and so on.
            var materials = ReadInputFile.GetMembersOfSingleLineList(bladedProjectFile, "MATERIAL");
            var materialsList = new List<string[]>();

            // A null or empty input list falls back to the materials defined in the project file.
            if (materialsInputList == null || materialsInputList.Count == 0)
            {
                materialsList = ReadInputFile.GetMaterials(bladedProjectFile);
            } else
            {
                foreach (var currentMaterial in materialsInputList)
                {
                    // The layout is name, density, Young's modulus, shear modulus and yield,
                    // written in invariant culture so the later parse round-trips. Poisson's ratio
                    // is turned into a shear modulus here and recomputed from it later, rounded to
                    // 4 decimals.
                    var materialItem = new[] { currentMaterial.Name, currentMaterial.Density.ToString(CultureInfo.InvariantCulture),
                            currentMaterial.Young.ToString(CultureInfo.InvariantCulture),
                            GetShear(currentMaterial.Young, currentMaterial.PoissonsRatio).ToString(CultureInfo.InvariantCulture),
                            currentMaterial.Yield.ToString(CultureInfo.InvariantCulture)};
                    materialsList.Add(materialItem);
                }
            }


            // i is the 1-based beam number; the array slot and the table rows use i - 1.
            var i = 1;
            var structureWithResultsBeam = new StructureWithResultsBeam[points.Count];
            foreach (var point in points)
            {
                // Worked example: diameters 6 and 4 give an outer diameter of 5, and wall
                // thicknesses 0.05 and 0.03 give an inner diameter of 5 - 0.08 = 4.92. Material is
                // null when no name matches.
                structureWithResultsBeam[i - 1] = new StructureWithResultsBeam
                {
                    StartNode = Convert.ToInt32(point[0]),
                    EndNode = Convert.ToInt32(point[1]),
                    BeamNumber = i,
                    DirectionalCosine = new StructureWithResultsBeamDirectionalCosine
                    {
                        X = offsets[i - 1][0],
                        Y = offsets[i - 1][1],
                        Z = offsets[i - 1][2]
                    },
                    Pipe = new StructureWithResultsBeamPipe
                    {
                        OuterDiameter = GetOuterDiameter(diameters[i - 1][0], diameters[i - 1][1]),
                        InnerDiameter =
                            GetInnerDiameter(GetOuterDiameter(diameters[i - 1][0], diameters[i - 1][1]), wallThick[i - 1][0],
                                wallThick[i - 1][1])
                    },
                    Material = GetMaterialForBeam(materials[i * 2 - 1], materialsList)
                };
                i++;
            }
            return structureWithResultsBeam;
        }

        public static StructureWithResultsBeam[] ConvertBladedElementsToBeams(string bladedProjectFile)
        {
            var materialsInputList = new List<StructureWithResultsBeamMaterial>();
            return ConvertBladedElementsToBeams(bladedProjectFile, materialsInputList);
        }

        /// <summary>
        /// Linear search that returns the first entry whose name matches exactly, or null if none
        /// does.
        /// </summary>
        private static StructureWithResultsBeamMaterial GetMaterialForBeam(string material, IEnumerable<string[]> materialList)
        {
            foreach (var materialItem in materialList)
            {
                if (materialItem[0] == material)
                {
                    return GetMaterialIntoStructureWithResultsBeamMaterial(materialItem);
                }
            }

            return null;
        }

        /// <summary>
        /// Entries 1 to 3 must exist and be invariant-culture numbers. Yield is read only when
        /// there are exactly five entries and is 0 otherwise. All values are rounded to 4 decimals.
        /// </summary>
        public static StructureWithResultsBeamMaterial GetMaterialIntoStructureWithResultsBeamMaterial(string[] materialItem)
        {
            var density = Math.Round(Convert.ToDouble(materialItem[1], CultureInfo.InvariantCulture), 4);
            var young = Math.Round(Convert.ToDouble(materialItem[2], CultureInfo.InvariantCulture), 4);
            var shear = Math.Round(Convert.ToDouble(materialItem[3], CultureInfo.InvariantCulture), 4);
            var poissonsRatio = GetPoissonsRatio(young, shear);
            var yield = 0.0;
            if (materialItem.Length == 5)
            {
                yield = Math.Round(Convert.ToDouble(materialItem[4], CultureInfo.InvariantCulture), 4);
            }

            var structureWithResultsBeamMaterialObj = new StructureWithResultsBeamMaterial
            {
                Name = materialItem[0],
                Density = density,
                PoissonsRatio = poissonsRatio,
                Young = young,
                Yield = yield
            };

            return structureWithResultsBeamMaterialObj;
        }

        /// <summary>
        /// Uses G = E / (2(1 + ν)); for example, E = 210000 and ν = 0.3 give about 80769.23. A
        /// ratio within 1e-6 of zero returns 0 rather than E / 2.
        /// </summary>
        private static double GetShear(double young, double poissons)
        {
            if (Math.Abs(poissons - 0.0) < 0.000001)
            {
                return 0.0;
            }

            var shear = young / ((poissons + 1) * 2);
            return shear;
        }

        /// <summary>
        /// Inverse of GetShear: ν = E / (2G) - 1, so E = 210000 and G = 80769.23 give about 0.3. A
        /// shear modulus near zero returns 0, and a negative result is logged and replaced by 0.
        /// </summary>
        private static double GetPoissonsRatio(double young, double shearModulus)
        {
            if (Math.Abs(shearModulus - 0.0) < 0.000001)
            {
                return 0.0;
            }

            var poisson = young / (2 * shearModulus) - 1;
            if (poisson < 0)
            {
                Log.ErrorFormat("PoissonsRation is wrong: {0}. Calculated from Youngs: {1} and Shear: {2}. Set to 0!", poisson, young, shearModulus);
                return 0.0;
            }

            return poisson;
        }

        /// <summary>
        /// Nodes are numbered from 1 in list order; each row must hold at least three values, read
        /// as X, Y, Z.
        /// </summary>
        public static StructureWithResultsNode[] ConvertBladedNodesToXml(List<double[]> nodes)
        {
            var i = 1;
            var nodeArray = new StructureWithResultsNode[nodes.Count];
            foreach (var node in nodes)
            {
                nodeArray[i - 1] = new StructureWithResultsNode { NodeNumber = i, X = node[0], Y = node[1], Z = node[2] };
                i++;
            }
            return nodeArray;
        }

        public static StructureWithResultsNode[] ConvertBladedNodesToXml(string bladedProjectFile)
        {
            // Each TCLOCAL row supplies the three coordinates of one node.
            var nodes = ReadInputFile.GetListOfDoubleTuples(bladedProjectFile, "TCLOCAL", 3);
            return ConvertBladedNodesToXml(nodes);
        }

        /// <summary>
        /// Returns null when the file does not exist; errors from reading or deserializing an
        /// existing file propagate to the caller.
        /// </summary>
        public static StructureWithResults.StructureWithResults DeserializeModel(string xmlFile)
        {
            var serializer = new XmlSerializer(typeof(StructureWithResults.StructureWithResults));
            if (!File.Exists(xmlFile))
            {
                return null;
            }
            using (var reader = new StreamReader(xmlFile))
            {
                var model = (StructureWithResults.StructureWithResults)serializer.Deserialize(reader);
                return model;
            }
        }

        /// <summary>
        /// Returns 0 if either end is negative; otherwise returns the mean of both ends rounded to
        /// 4 decimals, so 6 and 4 give 5.
        /// </summary>
        public static double GetOuterDiameter(double startDiameter, double endDiameter)
        {
            if (startDiameter < 0.0 || endDiameter < 0.0)
            {
                return 0.0;
            }

            return Math.Round((startDiameter + endDiameter) / 2, 4);
        }

        /// <summary>
        /// Returns 0 if either thickness is negative; otherwise subtracts the sum of both end
        /// thicknesses from the outer diameter, rounded to 4 decimals.
        /// </summary>
        public static double GetInnerDiameter(double outerDiameter, double startWallThickness, double endWallThickness)
        {
            if (startWallThickness < 0.0 || endWallThickness < 0.0)
            {
                return 0.0;
            }

            return Math.Round(outerDiameter - (startWallThickness + endWallThickness), 4);
        }
    }
}
