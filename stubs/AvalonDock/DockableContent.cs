// Stand-in for AvalonDock 1.x (AvalonDock.DockableContent, DockableContentState): a content that can be hidden
// and shown again; State, Show and Hide (Hidden = collapsed). Works itself.
using System.Windows;

namespace AvalonDock
{
    public enum DockableContentState
    {
        Docked,
        Hidden
    }

    public class DockableContent : ManagedContent
    {
        public DockableContentState State { get; private set; }

        public void Show()
        {
            State = DockableContentState.Docked;
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            State = DockableContentState.Hidden;
            Visibility = Visibility.Collapsed;
        }
    }
}
