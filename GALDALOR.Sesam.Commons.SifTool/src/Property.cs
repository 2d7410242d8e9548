/*
 * Material and Section derive from Property, and BeamSection from Section; none declares anything
 * beyond a parameterless constructor.
 */
using GALDALOR.Sesam.Commons.SifTool;

namespace GALDALOR.Sesam.Commons.SifTool {
    internal class Property {
        public Property() {

        }
    }

    internal class Material : Property {
        public Material() {

        }
    }

    internal class Section : Property {
        public Section() {
        }
    }

    internal class BeamSection : Section {
        public BeamSection() {
        }
    }
}
