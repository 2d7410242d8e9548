// Stand-in for the maker's Sesam element-model library (GALDALOR.Sesam.Commons.IO.NET.SuperElementModel):
// loads the top-level super-element of a formatted FEM file (cards read by SifReader).
// Cards read (fields in file order):
//   GCOORD  node, x, y, z                          -> Nodes (in internal node order)
//   GELMNT1 ext. element, element, type, -, nodes  -> type 15 (BEAS): Beams; type 18 (GSPR): GroundSprings
//   GELREF1 element, material, 6 x -, geometry, -, -, transformation
//   GPIPE   geometry, inner diameter, outer diameter, thickness  (other geometry: a plain Section)
//   MISOSEL material, Young's modulus, Poisson's ratio, density;  TDMATER -, material, -, - + name line
//   MGSPRNG material, dofs, lower triangle of the stiffness matrix column by column
//   GUNIVEC transformation, local z (x, y, z)
//   BNBCD   node, dofs, code per dof;  BNMASS node, dofs, mass per dof
//   HYDCONC ext. element, flooding coefficient, Cd y, Cd z, Cm y, Cm z: one hydrodynamic concept per
//           card (this stand-in's own card for the concepts' hydrodynamic properties)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALDALOR.Sesam.Commons.ElementModel;

namespace GALDALOR.Sesam.Commons.IO.NET
{
    public class SuperElementModel
    {
        private const int BeamType = 15;
        private const int GroundSpringType = 18;

        public SuperElement TopLevelSuperElement { get; private set; }

        public static SuperElementModel Load(SuperElementProvider provider)
        {
            var cards = new List<SifCard>();
            using (var stream = File.OpenRead(provider.FemFile))
            {
                var reader = new SifReader(stream);
                SifCard card;
                while ((card = reader.ReadCard()) != null)
                {
                    cards.Add(card);
                }
            }
            return new SuperElementModel { TopLevelSuperElement = Read(cards) };
        }

        private static SuperElement Read(List<SifCard> cards)
        {
            Func<string, IEnumerable<double[]>> all = ident => cards.Where(c => c.Ident == ident).Select(c => c.Data);
            Func<string, Dictionary<int, double[]>> byFirst = ident => all(ident).GroupBy(d => Int(d[0])).ToDictionary(g => g.Key, g => g.First());

            var coordinates = all("GCOORD").OrderBy(d => d[0]).ToList();
            var nodeIndex = coordinates.Select((d, i) => new { Node = Int(d[0]), Index = i }).ToDictionary(x => x.Node, x => x.Index);
            var references = byFirst("GELREF1");
            var pipes = byFirst("GPIPE");
            var transformations = byFirst("GUNIVEC");
            var springMaterials = byFirst("MGSPRNG");
            var materials = byFirst("MISOSEL");
            var materialNames = cards.Where(c => c.Ident == "TDMATER" && c.Data.Length > 1 && c.TextLines.Count > 0)
                                     .GroupBy(c => Int(c.Data[1])).ToDictionary(g => g.Key, g => g.First().TextLines[0].Trim());

            var superElement = new SuperElement
            {
                Nodes = coordinates.Select(d => new Node { Position = new Point(d[1], d[2], d[3]) }).ToList(),
                Beams = new List<Beam>(),
                GroundSprings = new List<GroundSpring>(),
                BoundaryConditonNodes = all("BNBCD").Select(d => new NodeBoundaryCondition
                {
                    NodeNumber = Int(d[0]),
                    DegreesOfFreedom = Int(d[1]),
                    NodeBoundaryConditonCodes = d.Skip(2).Take(Int(d[1])).Select(Int).ToList()
                }).ToList()
            };

            var masses = new double[coordinates.Count][];
            foreach (var d in all("BNMASS"))
            {
                masses[nodeIndex[Int(d[0])]] = d.Skip(2).Take(Int(d[1])).ToArray();
            }
            superElement.NodeMasses = masses;

            foreach (var element in all("GELMNT1"))
            {
                double[] reference;
                references.TryGetValue(Int(element[1]), out reference);
                var materialNumber = reference == null ? 0 : Int(reference[1]);
                if (Int(element[2]) == BeamType)
                {
                    superElement.Beams.Add(new Beam
                    {
                        ExternalElementNumber = Int(element[0]),
                        NodeIndices = element.Skip(4).Take(2).Select(node => nodeIndex[Int(node)]).ToList(),
                        Section = GetSection(pipes, reference == null ? 0 : Int(reference[8])),
                        Material = GetMaterial(materials, materialNames, materialNumber),
                        LocalZ = GetLocalZ(transformations, reference == null ? 0 : Int(reference[11]))
                    });
                }
                else if (Int(element[2]) == GroundSpringType && springMaterials.ContainsKey(materialNumber))
                {
                    superElement.GroundSprings.Add(new GroundSpring { StiffnessMatrix = new GroundSpringMaterial { StiffnessMatrix = GetStiffness(springMaterials[materialNumber]) } });
                }
            }

            var concepts = all("HYDCONC").Select(d => new StructureConcept
            {
                ExternalElementNumbers = new List<int> { Int(d[0]) },
                PropertyAttributes = new List<object>
                {
                    new HydrodynamicConceptPropertyAttributes
                    {
                        FloodingCoefficient = d[1], DragCoefficientY = d[2], DragCoefficientZ = d[3], InertiaCoefficientY = d[4], InertiaCoefficientZ = d[5]
                    }
                }
            }).ToList();
            superElement.Concepts = concepts.Count > 0 ? concepts : null;
            return superElement;
        }

        private static Section GetSection(Dictionary<int, double[]> pipes, int geometry)
        {
            double[] pipe;
            if (!pipes.TryGetValue(geometry, out pipe))
            {
                return new Section();
            }
            return new PipeSection { InnerDiameter = pipe[1], OuterDiameter = pipe[2] };
        }

        private static Material GetMaterial(Dictionary<int, double[]> materials, Dictionary<int, string> names, int number)
        {
            double[] material;
            materials.TryGetValue(number, out material);
            string name;
            return new Material
            {
                Name = names.TryGetValue(number, out name) ? name : number.ToString(),
                YoungsModulus = material == null ? 0 : material[1],
                PoissonsRatio = material == null ? 0 : material[2],
                Density = material == null ? 0 : material[3]
            };
        }

        private static IList<Point> GetLocalZ(Dictionary<int, double[]> transformations, int number)
        {
            double[] vector;
            return transformations.TryGetValue(number, out vector)
                ? new List<Point> { new Point(vector[1], vector[2], vector[3]) }
                : new List<Point>();
        }

        private static double[,] GetStiffness(double[] spring)
        {
            var dofs = Int(spring[1]);
            var matrix = new double[dofs, dofs];
            var k = 2;
            for (var column = 0; column < dofs; column++)
            {
                for (var row = column; row < dofs; row++)
                {
                    matrix[row, column] = matrix[column, row] = spring[k++];
                }
            }
            return matrix;
        }

        private static int Int(double value)
        {
            return (int)Math.Round(value);
        }
    }
}
