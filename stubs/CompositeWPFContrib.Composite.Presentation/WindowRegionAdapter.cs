// Stand-in for CompositeWPFContrib (CompositeWPFContrib.Composite.Presentation.Regions): WindowRegionAdapter with
// WindowStyle. Works itself, on the Prism stand-in: each view of the region is shown in its own window, owned by
// the host window and styled with WindowStyle; removing the view closes its window, closing the window removes
// the view.
using System.Collections.Generic;
using System.Windows;

using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;

namespace CompositeWPFContrib.Composite.Presentation.Regions
{
    public class WindowRegionAdapter : RegionAdapterBase<Window>
    {
        public WindowRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        /// <summary>
        /// Style of the windows that show the views.
        /// </summary>
        public Style WindowStyle { get; set; }

        protected override void Adapt(IRegion region, Window regionTarget)
        {
            Dictionary<object, Window> windows = new Dictionary<object, Window>();

            region.Views.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (object view in e.NewItems)
                    {
                        Window window = new Window { Content = view, Owner = regionTarget };
                        if (WindowStyle != null) window.Style = WindowStyle;
                        window.Closed += delegate
                        {
                            windows.Remove(view);
                            if (region.Views.Contains(view)) region.Remove(view);
                        };
                        windows.Add(view, window);
                        window.Show();
                    }
                }
                if (e.OldItems != null)
                {
                    foreach (object view in e.OldItems)
                    {
                        Window window;
                        if (windows.TryGetValue(view, out window)) window.Close();
                    }
                }
            };
        }

        protected override IRegion CreateRegion()
        {
            return new AllActiveRegion();
        }
    }
}
