// Stand-in for the maker's Sesam element-model library (GALDALOR.Sesam.Commons.IO.SuperElementProvider):
// names the FEM file a super-element is loaded from (see SuperElementModel.Load).
namespace GALDALOR.Sesam.Commons.IO
{
    public class SuperElementProvider
    {
        public SuperElementProvider(string femFile)
        {
            FemFile = femFile;
        }

        public string FemFile { get; private set; }
    }
}
