// Stand-in for Prism 2 (Microsoft.Practices.Composite.Presentation.Commands): the code only imports this namespace
// (its DelegateCommand is its own, Zennevia.Wpf.Commands). Plain: one internal marker type.
namespace Microsoft.Practices.Composite.Presentation.Commands
{
    internal static class NamespaceMarker
    {
    }
}
