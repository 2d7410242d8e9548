// Stand-in for the maker's WPF application framework: namespaces of it that the code names in a
// using directive but takes no type from. A namespace exists for the compiler only while it holds
// a type, so each holds one internal, unused class.
namespace GALDALOR.BRIX.Explorer.Services
{
    internal static class NamespaceAnchor
    {
    }
}

namespace GALDALOR.BRIX.Explorer.DataModels
{
    internal static class NamespaceAnchor
    {
    }
}

namespace GALDALOR.BRIX.Explorer.Core.Utils
{
    internal static class NamespaceAnchor
    {
    }
}
