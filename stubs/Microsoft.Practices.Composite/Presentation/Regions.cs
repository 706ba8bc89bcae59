// Stand-in for Prism 2 (Microsoft.Practices.Composite.Presentation.Regions): IRegionAdapter, RegionAdapterBase<T>,
// RegionAdapterMappings, IRegionBehaviorFactory (no behaviors), SingleActiveRegion, AllActiveRegion and the
// ContentControl, ItemsControl and Selector region adapters. Works itself.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Microsoft.Practices.Composite.Regions;

namespace Microsoft.Practices.Composite.Presentation.Regions
{
    /// <summary>
    /// Makes a region out of a host control.
    /// </summary>
    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    /// <summary>
    /// Creates region behaviors; this stand-in has none to create.
    /// </summary>
    public interface IRegionBehaviorFactory
    {
    }

    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
        }

        public IRegion Initialize(T regionTarget, string regionName)
        {
            if (regionTarget == null) throw new ArgumentNullException("regionTarget");

            IRegion region = CreateRegion();
            region.Name = regionName;
            Adapt(region, regionTarget);
            return region;
        }

        IRegion IRegionAdapter.Initialize(object regionTarget, string regionName)
        {
            return Initialize((T)regionTarget, regionName);
        }

        /// <summary>
        /// Keeps <paramref name="regionTarget"/> in step with the region's views.
        /// </summary>
        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    /// <summary>
    /// The adapter for each host type.
    /// </summary>
    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> _mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter)
        {
            if (controlType == null) throw new ArgumentNullException("controlType");
            if (adapter == null) throw new ArgumentNullException("adapter");
            if (_mappings.ContainsKey(controlType))
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Mapping with the given type is already registered: {0}", controlType.Name));

            _mappings.Add(controlType, adapter);
        }

        /// <summary>
        /// Returns the adapter of the most derived mapped type of <paramref name="controlType"/>, or null.
        /// </summary>
        public IRegionAdapter GetMapping(Type controlType)
        {
            for (Type type = controlType; type != null; type = type.BaseType)
            {
                IRegionAdapter adapter;
                if (_mappings.TryGetValue(type, out adapter)) return adapter;
            }
            return null;
        }
    }

    /// <summary>
    /// A region with at most one active view: activating a view deactivates the other.
    /// </summary>
    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            object currentActiveView = ActiveViews.FirstOrDefault();
            if (currentActiveView != null && currentActiveView != view)
            {
                base.Deactivate(currentActiveView);
            }
            base.Activate(view);
        }
    }

    /// <summary>
    /// A region whose views are all active.
    /// </summary>
    public class AllActiveRegion : Region
    {
        public override IViewsCollection ActiveViews
        {
            get { return Views; }
        }

        public override void Deactivate(object view)
        {
            throw new InvalidOperationException("Deactivation is not possible in this type of region.");
        }
    }

    /// <summary>
    /// Shows the active view as the Content; the first view added while none is active is activated.
    /// </summary>
    public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        public ContentControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            if (regionTarget.Content != null)
                throw new InvalidOperationException("ContentControl's Content property is not empty. This control is being associated with a region, but the control already has content.");

            region.ActiveViews.CollectionChanged += delegate
            {
                regionTarget.Content = region.ActiveViews.FirstOrDefault();
            };

            region.Views.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add && !region.ActiveViews.Any())
                {
                    region.Activate(e.NewItems[0]);
                }
            };
        }

        protected override IRegion CreateRegion()
        {
            return new SingleActiveRegion();
        }
    }

    /// <summary>
    /// Shows every view of the region as an item.
    /// </summary>
    public class ItemsControlRegionAdapter : RegionAdapterBase<ItemsControl>
    {
        public ItemsControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, ItemsControl regionTarget)
        {
            regionTarget.ItemsSource = region.Views;
        }

        protected override IRegion CreateRegion()
        {
            return new AllActiveRegion();
        }
    }

    /// <summary>
    /// Shows every view of the region as an item; the selected item is the active view.
    /// </summary>
    public class SelectorRegionAdapter : RegionAdapterBase<Selector>
    {
        public SelectorRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, Selector regionTarget)
        {
            regionTarget.ItemsSource = region.Views;

            region.ActiveViews.CollectionChanged += delegate
            {
                regionTarget.SelectedItem = region.ActiveViews.FirstOrDefault();
            };

            regionTarget.SelectionChanged += delegate
            {
                object selectedItem = regionTarget.SelectedItem;
                if (selectedItem != null && region.Views.Contains(selectedItem))
                {
                    region.Activate(selectedItem);
                }
            };
        }

        protected override IRegion CreateRegion()
        {
            return new SingleActiveRegion();
        }
    }
}
