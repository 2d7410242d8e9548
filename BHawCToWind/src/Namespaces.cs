// The program names these namespaces of the library in using directives (MainWindowViewModel.Commands.cs)
// but uses nothing from them; a namespace exists in an assembly only through a type in it.
namespace BHawCToWind.EigenFrequency
{
    internal static class NamespaceMarker
    {
    }
}

namespace BHawCToWind.ShortTermReductions
{
    internal static class NamespaceMarker
    {
    }
}
