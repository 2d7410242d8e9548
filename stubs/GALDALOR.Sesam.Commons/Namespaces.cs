// Stand-in for the maker's Sesam commons library: namespaces of it that the code names in a using
// directive but takes no type from (GALDALOR.Sesam.Cloud.Core.Azure BlobHelper.cs: Io; GALDALOR.Sesam SesamExecutableTask.cs:
// ExecutionModel; FEMToBladed ConvertAll.cs: IO.NET). A namespace exists for the compiler only while it
// holds a type, so each holds one internal, unused class; drop it once the namespace gets a type.
namespace GALDALOR.Sesam.Commons.Io
{
    internal static class NamespaceAnchor
    {
    }
}

namespace GALDALOR.Sesam.Commons.ExecutionModel
{
    internal static class NamespaceAnchor
    {
    }
}

namespace GALDALOR.Sesam.Commons.IO.NET
{
    internal static class NamespaceAnchor
    {
    }
}
