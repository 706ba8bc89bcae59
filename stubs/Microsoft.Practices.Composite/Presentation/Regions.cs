// Stand-in for Prism 2 (Microsoft.Practices.Composite.Presentation.Regions): IRegionAdapter, RegionAdapterBase<T>,
// RegionAdapterMappings, IRegionBehaviorFactory (named by the adapters' constructors only), SingleActiveRegion,
// AllActiveRegion and the ContentControl region adapter. Works itself.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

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
    /// Passed to the adapters' constructors; this stand-in gives regions no behaviors, so nothing is registered
    /// for it and the adapters get null.
    /// </summary>
    public interface IRegionBehaviorFactory
    {
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
        }

        IRegion IRegionAdapter.Initialize(object regionTarget, string regionName)
        {
            IRegion region = CreateRegion();
            region.Name = regionName;
            Adapt(region, (T)regionTarget);
            return region;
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
            if (_mappings.ContainsKey(controlType))
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "{0} hosts have an adapter already.", controlType.Name));

            _mappings.Add(controlType, adapter);
        }

        /// <summary>
        /// Returns the adapter of the most derived mapped type of <paramref name="controlType"/>, or null.
        /// </summary>
        internal IRegionAdapter GetMapping(Type controlType)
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
                Deactivate(currentActiveView);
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
    }

    /// <summary>
    /// Shows the active view as the Content; the first view added while none is active is activated.
    /// </summary>
    internal class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        public ContentControlRegionAdapter()
            : base(null)
        {
        }

        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            if (regionTarget.Content != null)
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The host of region {0} shows something already; a region host starts empty.", region.Name));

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
}
