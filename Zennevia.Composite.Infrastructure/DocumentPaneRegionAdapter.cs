using System.Linq;

using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;

using AvalonDock;

namespace Zennevia.Composite.Infrastructure
{
    /// <summary>
    /// Makes a region of an AvalonDock DocumentPane: each view of the region is a document of the
    /// pane, a view added becomes the active document, and the pane's active document is the
    /// region's active view.
    /// </summary>
    public class DocumentPaneRegionAdapter : RegionAdapterBase<DocumentPane>
    {
        public DocumentPaneRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, DocumentPane regionTarget)
        {
            region.Views.CollectionChanged += (sender, e) =>
            {
                if (e.OldItems != null)
                {
                    foreach (object view in e.OldItems)
                        regionTarget.Items.Remove(view);
                }
                if (e.NewItems != null)
                {
                    foreach (object view in e.NewItems)
                    {
                        regionTarget.Items.Add(view);
                        ManagedContent content = view as ManagedContent;
                        if (content != null)
                            content.SetAsActive();
                    }
                }
            };

            region.ActiveViews.CollectionChanged += (sender, e) =>
            {
                ManagedContent content = region.ActiveViews.FirstOrDefault() as ManagedContent;
                if (content != null && !content.IsActiveDocument)
                    content.SetAsActive();
            };

            // Selection events of the controls inside the documents bubble up to the pane too.
            regionTarget.SelectionChanged += (sender, e) =>
            {
                object selectedItem = regionTarget.SelectedItem;
                if (e.OriginalSource == regionTarget && selectedItem != null && region.Views.Contains(selectedItem))
                    region.Activate(selectedItem);
            };
        }

        protected override IRegion CreateRegion()
        {
            return new SingleActiveRegion();
        }
    }
}
