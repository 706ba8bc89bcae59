// Stand-in for AvalonDock 1.x (AvalonDock.DocumentPane): the Pane that holds DocumentContents in its Items; each
// tab header shows the Title and a button that closes the document. Works itself.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AvalonDock
{
    public class DocumentPane : Pane
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            TabItem tab = element as TabItem;
            ManagedContent content = item as ManagedContent;
            if (tab != null && content != null)
            {
                TextBlock title = new TextBlock();
                title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = content });
                Button close = new Button { Content = "x", Margin = new Thickness(4, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0) };
                close.Click += delegate { content.Close(); };
                DockPanel.SetDock(close, Dock.Right);
                DockPanel header = new DockPanel();
                header.Children.Add(close);
                header.Children.Add(title);
                tab.Header = header;
            }
        }
    }
}
