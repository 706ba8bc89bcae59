// Stand-in for Prism 2 (Microsoft.Practices.Composite.Regions): IRegionManager, IRegionCollection, IRegion,
// IViewsCollection, Region and RegionManager (attached RegionName and RegionManager). Works itself: a host named
// with RegionName waits until its region manager (its own, else on its logical, then visual parents) and an
// adapter for its type are found, then becomes a region of that manager.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Microsoft.Practices.Composite.Presentation.Regions;

namespace Microsoft.Practices.Composite.Regions
{
    /// <summary>
    /// Hosts become regions only when UpdateRegions runs, and the region collection's indexer runs
    /// it on every read. Until then, a named host waits in a static list that all managers share.
    /// Unlike Prism's IRegionManager, this one has no CreateRegionManager.
    /// </summary>
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    /// <summary>
    /// Prism's IRegionCollection also lets regions be added, removed and checked by name. This one
    /// offers only the indexer, and regions enter it solely through UpdateRegions.
    /// </summary>
    public interface IRegionCollection
    {
        /// <summary>
        /// Gets the named region, after placing the hosts waiting for a region; throws KeyNotFoundException if
        /// there is none.
        /// </summary>
        IRegion this[string regionName] { get; }
    }

    /// <summary>
    /// A read-only, observable list of views.
    /// </summary>
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    public interface IRegion
    {
        string Name { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionManager RegionManager { get; set; }

        IRegionManager Add(object view);

        IRegionManager Add(object view, string viewName);

        void Remove(object view);

        /// <summary>
        /// This IRegion has no Deactivate, unlike Prism's. Region keeps a protected Deactivate that
        /// only Remove calls.
        /// </summary>
        void Activate(object view);

        /// <summary>
        /// Returns the view added under <paramref name="viewName"/>, or null.
        /// </summary>
        object GetView(string viewName);
    }

    /// <summary>
    /// A region whose views can each be active or not.
    /// </summary>
    public class Region : IRegion
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();
        private readonly ObservableCollection<object> _activeViews = new ObservableCollection<object>();
        private readonly Dictionary<string, object> _namedViews = new Dictionary<string, object>();
        private readonly IViewsCollection _viewsCollection;
        private readonly IViewsCollection _activeViewsCollection;

        public Region()
        {
            _viewsCollection = new ReadOnlyViews(_views);
            _activeViewsCollection = new ReadOnlyViews(_activeViews);
        }

        public string Name { get; set; }

        public IViewsCollection Views
        {
            get { return _viewsCollection; }
        }

        public virtual IViewsCollection ActiveViews
        {
            get { return _activeViewsCollection; }
        }

        public IRegionManager RegionManager { get; set; }

        public IRegionManager Add(object view)
        {
            return Add(view, null);
        }

        /// <summary>
        /// Adds the view; a view that is a DependencyObject without a region manager gets this region's.
        /// </summary>
        public IRegionManager Add(object view, string viewName)
        {
            if (IndexOf(_views, view) >= 0)
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Region {0} has this view already.", Name));
            if (viewName != null)
            {
                if (_namedViews.ContainsKey(viewName))
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Region {0} has a view called {1} already.", Name, viewName));
                _namedViews.Add(viewName, view);
            }

            DependencyObject dependencyObject = view as DependencyObject;
            if (dependencyObject != null && Regions.RegionManager.GetRegionManager(dependencyObject) == null)
            {
                Regions.RegionManager.SetRegionManager(dependencyObject, RegionManager);
            }

            _views.Add(view);
            return RegionManager;
        }

        public void Remove(object view)
        {
            int index = IndexOf(_views, view);
            if (index < 0)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Region {0} has no such view to remove.", Name), "view");

            string viewName = _namedViews.FirstOrDefault(pair => pair.Value == view).Key;
            if (viewName != null) _namedViews.Remove(viewName);

            Deactivate(view);
            _views.RemoveAt(index);
        }

        public virtual void Activate(object view)
        {
            if (IndexOf(_views, view) < 0)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Region {0} has no such view to activate.", Name), "view");

            if (IndexOf(_activeViews, view) < 0) _activeViews.Add(view);
        }

        /// <summary>
        /// Makes the view inactive, if it was active.
        /// </summary>
        protected void Deactivate(object view)
        {
            int index = IndexOf(_activeViews, view);
            if (index >= 0) _activeViews.RemoveAt(index);
        }

        public object GetView(string viewName)
        {
            object view;
            _namedViews.TryGetValue(viewName, out view);
            return view;
        }

        /// <summary>
        /// Views are compared by reference (Mono's DependencyObject has no Equals).
        /// </summary>
        private static int IndexOf(IList<object> views, object view)
        {
            for (int i = 0; i < views.Count; i++)
            {
                if (views[i] == view) return i;
            }
            return -1;
        }

        private sealed class ReadOnlyViews : ReadOnlyObservableCollection<object>, IViewsCollection
        {
            public ReadOnlyViews(ObservableCollection<object> list)
                : base(list)
            {
            }
        }
    }

    /// <summary>
    /// Holds the regions of one scope and the attached properties that declare region hosts.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager), null);

        private static readonly List<DependencyObject> _waitingHosts = new List<DependencyObject>();

        private readonly RegionAdapterMappings _regionAdapterMappings;
        private readonly RegionsByName _regions;

        /// <summary>
        /// Hosts found under this manager are adapted with these mappings.
        /// </summary>
        public RegionManager(RegionAdapterMappings regionAdapterMappings)
        {
            _regions = new RegionsByName(this);
            _regionAdapterMappings = regionAdapterMappings;
        }

        public IRegionCollection Regions
        {
            get { return _regions; }
        }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        /// <summary>
        /// Turns each waiting host whose region manager and adapter are found into a region; the others keep
        /// waiting.
        /// </summary>
        internal static void UpdateRegions()
        {
            foreach (DependencyObject host in _waitingHosts.ToList())
            {
                RegionManager regionManager = FindRegionManager(host) as RegionManager;
                IRegionAdapter adapter = regionManager == null || regionManager._regionAdapterMappings == null
                    ? null : regionManager._regionAdapterMappings.GetMapping(host.GetType());
                if (adapter != null)
                {
                    _waitingHosts.RemoveAll(waiting => waiting == host);
                    regionManager._regions.Add(adapter.Initialize(host, GetRegionName(host)));
                }
            }
        }

        private static void OnRegionNameChanged(DependencyObject host, DependencyPropertyChangedEventArgs e)
        {
            if (!_waitingHosts.Any(waiting => waiting == host)) _waitingHosts.Add(host);
        }

        private static IRegionManager FindRegionManager(DependencyObject host)
        {
            for (DependencyObject element = host; element != null;
                element = LogicalTreeHelper.GetParent(element) ?? (element is Visual ? VisualTreeHelper.GetParent(element) : null))
            {
                IRegionManager regionManager = GetRegionManager(element);
                if (regionManager != null) return regionManager;
            }
            return null;
        }

        private sealed class RegionsByName : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();
            private readonly IRegionManager _regionManager;

            public RegionsByName(IRegionManager regionManager)
            {
                _regionManager = regionManager;
            }

            public IRegion this[string regionName]
            {
                get
                {
                    UpdateRegions();

                    IRegion region;
                    if (!_regions.TryGetValue(regionName, out region))
                        throw new KeyNotFoundException(string.Format(CultureInfo.CurrentCulture, "No region called {0} has been placed under this region manager.", regionName));
                    return region;
                }
            }

            public void Add(IRegion region)
            {
                if (_regions.ContainsKey(region.Name))
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Two hosts claim the region name {0}.", region.Name));

                _regions.Add(region.Name, region);
                region.RegionManager = _regionManager;
            }
        }
    }
}
