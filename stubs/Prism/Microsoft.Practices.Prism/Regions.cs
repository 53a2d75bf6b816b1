// Stand-in for Prism 4's regions (Microsoft.Practices.Prism.Regions), plain: a host declared in XAML with
// RegionManager.RegionName becomes a named region when the regions are updated (by the bootstrapper after the
// shell is created, and when a later host is loaded); a ContentControl hosts a SingleActiveRegion showing its
// active view, any other ItemsControl a Region showing all its views. The registered region behaviours are
// created through the service locator and attached to each new region.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Microsoft.Practices.ServiceLocation;

[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Regions")]

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegion
    {
        string Name { get; }

        IEnumerable<object> Views { get; }

        IEnumerable<object> ActiveViews { get; }

        void Add(object view);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        IRegion this[string regionName] { get; }
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public interface IRegionBehaviorFactory : IEnumerable<Type>
    {
        void AddIfMissing(string behaviorKey, Type behaviorType);
    }

    public abstract class RegionBehavior
    {
        public IRegion Region { get; set; }

        public void Attach()
        {
            OnAttach();
        }

        protected abstract void OnAttach();
    }

    /// <summary>A region whose views are all active (shown together).</summary>
    public class Region : IRegion
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();
        private readonly ObservableCollection<object> _activeViews = new ObservableCollection<object>();

        public string Name { get; set; }

        public IEnumerable<object> Views { get { return _views; } }

        public IEnumerable<object> ActiveViews { get { return _activeViews; } }

        public virtual void Add(object view)
        {
            _views.Add(view);
            Activate(view);
        }

        public virtual void Remove(object view)
        {
            Deactivate(view);
            _views.Remove(view);
        }

        public virtual void Activate(object view)
        {
            if (_activeViews.Contains(view))
                return;

            _activeViews.Add(view);
            SetIsActive(view, true);
        }

        public virtual void Deactivate(object view)
        {
            if (_activeViews.Remove(view))
                SetIsActive(view, false);
        }

        protected void AddView(object view)
        {
            _views.Add(view);
        }

        private static void SetIsActive(object view, bool isActive)
        {
            var element = view as FrameworkElement;
            foreach (var activeAware in new[] { view, element == null ? null : element.DataContext }.OfType<IActiveAware>())
                activeAware.IsActive = isActive;
        }
    }

    /// <summary>A region with one active view at a time; the first view added is activated.</summary>
    public class SingleActiveRegion : Region
    {
        public override void Add(object view)
        {
            AddView(view);
            if (!ActiveViews.Any())
                Activate(view);
        }

        public override void Remove(object view)
        {
            base.Remove(view);
            if (!ActiveViews.Any() && Views.Any())
                Activate(Views.First());
        }

        public override void Activate(object view)
        {
            foreach (var active in ActiveViews.Where(x => x != view).ToArray())
                Deactivate(active);

            base.Activate(view);
        }
    }

    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
        private readonly List<KeyValuePair<string, Type>> _behaviors = new List<KeyValuePair<string, Type>>();

        public void AddIfMissing(string behaviorKey, Type behaviorType)
        {
            if (_behaviors.All(x => x.Key != behaviorKey))
                _behaviors.Add(new KeyValuePair<string, Type>(behaviorKey, behaviorType));
        }

        public IEnumerator<Type> GetEnumerator()
        {
            return _behaviors.Select(x => x.Value).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        private static readonly List<DependencyObject> PendingHosts = new List<DependencyObject>();

        private static RegionManager _current;

        private readonly RegionCollection _regions = new RegionCollection();

        public IRegionCollection Regions { get { return _regions; } }

        /// <summary>The behaviours attached to each region this manager creates.</summary>
        public IRegionBehaviorFactory BehaviorFactory { get; set; }

        public static string GetRegionName(DependencyObject regionHost)
        {
            return (string)regionHost.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject regionHost, string regionName)
        {
            regionHost.SetValue(RegionNameProperty, regionName);
        }

        /// <summary>Creates the regions of the hosts declared so far; later hosts get theirs when loaded.</summary>
        public void UpdateRegions()
        {
            _current = this;
            DependencyObject[] hosts;
            lock (PendingHosts)
            {
                hosts = PendingHosts.ToArray();
                PendingHosts.Clear();
            }

            foreach (var host in hosts)
                CreateRegion(host);
        }

        private static void OnRegionNameChanged(DependencyObject host, DependencyPropertyChangedEventArgs e)
        {
            lock (PendingHosts)
                PendingHosts.Add(host);

            var element = host as FrameworkElement;
            if (element != null)
                element.Loaded += (sender, args) =>
                    {
                        if (_current != null)
                            _current.UpdateRegions();
                    };
        }

        private void CreateRegion(DependencyObject host)
        {
            Region region;
            var contentControl = host as ContentControl;
            if (contentControl != null)
            {
                region = new SingleActiveRegion();
                ((INotifyCollectionChanged)region.ActiveViews).CollectionChanged +=
                    (sender, args) => contentControl.Content = region.ActiveViews.FirstOrDefault();
            }
            else
            {
                region = new Region();
                ((ItemsControl)host).ItemsSource = region.Views;
            }

            region.Name = GetRegionName(host);
            _regions.Add(region);

            if (BehaviorFactory == null)
                return;

            foreach (var behaviorType in BehaviorFactory)
            {
                var behavior = (RegionBehavior)ServiceLocator.Current.GetInstance(behaviorType);
                behavior.Region = region;
                behavior.Attach();
            }
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();

            public IRegion this[string regionName]
            {
                get { lock (_regions) return _regions[regionName]; }
            }

            public void Add(IRegion region)
            {
                lock (_regions)
                    _regions.Add(region.Name, region);
            }

            public IEnumerator<IRegion> GetEnumerator()
            {
                lock (_regions)
                    return _regions.Values.ToList().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
