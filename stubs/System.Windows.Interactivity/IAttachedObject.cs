// Stand-in for System.Windows.Interactivity (IAttachedObject): what behaviors and their collection share:
// being attached to one element and detached. Plain.
namespace System.Windows.Interactivity
{
    public interface IAttachedObject
    {
        void Attach(DependencyObject dependencyObject);

        void Detach();
    }
}
