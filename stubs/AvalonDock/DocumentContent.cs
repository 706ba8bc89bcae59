// Stand-in for AvalonDock 1.x (AvalonDock.DocumentContent): a document shown as a tab of a DocumentPane; all its
// members come from ManagedContent. Works itself.
namespace AvalonDock
{
    public class DocumentContent : ManagedContent
    {
    }
}
