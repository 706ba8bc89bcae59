// Stand-in for AvalonDock 1.x (AvalonDock.DockingManager): the ContentControl above the panes; Documents (the
// DocumentContents of every DocumentPane inside); it tracks the active content and document. Works itself.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AvalonDock
{
    public class DockingManager : ContentControl
    {
        public DocumentContent[] Documents
        {
            get
            {
                List<DocumentContent> documents = new List<DocumentContent>();
                CollectDocuments(this, documents);
                return documents.ToArray();
            }
        }

        internal ManagedContent ActiveDocument { get; set; }

        internal ManagedContent ActiveContent { get; set; }

        private static void CollectDocuments(DependencyObject node, List<DocumentContent> documents)
        {
            DocumentPane pane = node as DocumentPane;
            if (pane != null)
            {
                foreach (object item in pane.Items)
                {
                    DocumentContent document = item as DocumentContent;
                    if (document != null)
                    {
                        documents.Add(document);
                    }
                }
                return;
            }
            foreach (object child in LogicalTreeHelper.GetChildren(node))
            {
                DependencyObject childNode = child as DependencyObject;
                if (childNode != null)
                {
                    CollectDocuments(childNode, documents);
                }
            }
        }
    }
}
