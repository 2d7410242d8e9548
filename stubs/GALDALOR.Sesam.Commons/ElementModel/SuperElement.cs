// Stand-in for the maker's Sesam element-model library (GALDALOR.Sesam.Commons.ElementModel): the
// parts of a super-element the Bladed project writer (BladedProjectFile) reads - nodes, beams with their
// section, material and local z axis, boundary nodes, node masses, springs to ground and
// hydrodynamic concepts. SuperElementModel (IO.NET) fills it from a FEM file.
using System.Collections.Generic;
using System.Linq;

namespace GALDALOR.Sesam.Commons.ElementModel
{
    public class SuperElement
    {
        /// <summary>The nodes in internal node order; Beam.NodeIndices point into this list.</summary>
        public IList<Node> Nodes { get; set; }

        public IList<Beam> Beams { get; set; }

        public IList<NodeBoundaryCondition> BoundaryConditonNodes { get; set; }

        /// <summary>One entry per node (same order as Nodes): its masses per degree of freedom, or null.</summary>
        public IList<double[]> NodeMasses { get; set; }

        public IList<GroundSpring> GroundSprings { get; set; }

        public IList<StructureConcept> Concepts { get; set; }
    }

    public class Point
    {
        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public double Z { get; private set; }
    }

    public class Node
    {
        public Point Position { get; set; }
    }

    public class Element
    {
        public int ExternalElementNumber { get; set; }
    }

    public class Beam : Element
    {
        public int ElementNumber { get { return ExternalElementNumber; } }

        /// <summary>0-based positions of the beam's nodes in SuperElement.Nodes.</summary>
        public IList<int> NodeIndices { get; set; }

        /// <summary>A PipeSection for a tube; a plain Section for any other cross-section.</summary>
        public Section Section { get; set; }

        public Material Material { get; set; }

        public IList<Point> LocalZ { get; set; }

        public IEnumerable<Point> GetPoints(SuperElement superElement)
        {
            return NodeIndices.Select(index => superElement.Nodes[index].Position);
        }
    }

    public class Section
    {
    }

    public class PipeSection : Section
    {
        public double OuterDiameter { get; set; }

        public double InnerDiameter { get; set; }
    }

    public class Material
    {
        public string Name { get; set; }

        public double Density { get; set; }

        public double YoungsModulus { get; set; }

        public double PoissonsRatio { get; set; }
    }

    public class NodeBoundaryCondition
    {
        /// <summary>The node's internal number (its 1-based position in SuperElement.Nodes).</summary>
        public int NodeNumber { get; set; }

        public int DegreesOfFreedom { get; set; }

        /// <summary>Per degree of freedom: 0 free, 1 fixed, 2 prescribed, 3 dependent, 4 super node.</summary>
        public IList<int> NodeBoundaryConditonCodes { get; set; }
    }

    public class GroundSpring
    {
        public GroundSpringMaterial StiffnessMatrix { get; set; }
    }

    public class GroundSpringMaterial
    {
        public double[,] StiffnessMatrix { get; set; }
    }

    public class StructureConcept
    {
        public IList<object> PropertyAttributes { get; set; }

        internal IList<int> ExternalElementNumbers { get; set; }

        public IEnumerable<Element> GetElements(SuperElement superElement)
        {
            return superElement.Beams.Where(beam => ExternalElementNumbers.Contains(beam.ExternalElementNumber));
        }
    }

    public class HydrodynamicConceptPropertyAttributes
    {
        public double FloodingCoefficient { get; set; }

        public double DragCoefficientY { get; set; }

        public double DragCoefficientZ { get; set; }

        public double InertiaCoefficientY { get; set; }

        public double InertiaCoefficientZ { get; set; }
    }
}
