/*
 * Map items control that groups pushpins lying close together on screen into GeoCluster items. It
 * rebuilds the grouping whenever the bound PositionalItems collection changes or the map view
 * stops moving. Both triggers go through RequestArrangeItems, which signals a BackgroundWorker
 * loop; that loop uses two AutoResetEvents so at most one rebuild is queued on the UI dispatcher
 * at a time. OrgnizeClusters then runs on the dispatcher and rebuilds Items while keeping the
 * selected item or pinned cluster in place. Container overrides turn each item into a styled
 * Pushpin bound to its Location, and holding a cluster pin zooms the map to its members.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls.Maps;
using System.ComponentModel;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Controls.Primitives;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;

namespace MyJourney.App
{
    public class ClusterMapItemsSelector : MapItemsSelector
    {
        public static readonly DependencyProperty ItemContainerStyleProperty = DependencyProperty.Register("ItemContainerStyle", typeof(Style), typeof(ClusterMapItemsSelector), new PropertyMetadata(null));
        /// <summary>
        /// Source collection of IGeoPositional items; the displayed Items are derived from it by
        /// clustering and rebuilt, not bound directly.
        /// </summary>
        public static readonly DependencyProperty PositionalItemsProperty = DependencyProperty.Register("PositionalItems", typeof(IList), typeof(ClusterMapItemsSelector), new PropertyMetadata(null, OnPositionalItemsPropertyChanged));
        BackgroundWorker _renderThread = new BackgroundWorker();
        /// <summary>
        /// Records that a rebuild is wanted; being auto-reset, several requests made before the
        /// worker wakes collapse into one rebuild.
        /// </summary>
        AutoResetEvent _hasClusterRequest = new AutoResetEvent(false);
        /// <summary>
        /// Set while no rebuild is pending on the dispatcher; the worker takes it before queueing
        /// OrgnizeClusters, and the dispatched callback sets it again when done.
        /// </summary>
        AutoResetEvent _isRenderFree = new AutoResetEvent(false);

        // clustered item template
        public DataTemplate ClusterTemaple { get; set; }

        public ClusterMapItemsSelector()
        {
            ResourceDictionary myResourceDictionary = new ResourceDictionary();

            // Loads the shared Generic.xaml dictionary from the MyJourney assembly to take the
            // default PushpinItemStyle for containers; a later ItemContainerStyle assignment
            // replaces it.
            Application.LoadComponent(myResourceDictionary, new System.Uri("MyJourney;component/Themes/Generic.xaml", System.UriKind.Relative));

            ItemContainerStyle = myResourceDictionary["PushpinItemStyle"] as Style;

            _renderThread.DoWork += new DoWorkEventHandler(_renderThread_DoWork);
            this.Loaded += new RoutedEventHandler(ClusterMapItemsSelector_Loaded);
        }

        void ClusterMapItemsSelector_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single ViewChangeEnd subscription even if Loaded
            // fires more than once; ParentMap must be set by the time the control loads.
            ParentMap.ViewChangeEnd -= new EventHandler<MapEventArgs>(ParentMap_ViewChangeEnd);
            ParentMap.ViewChangeEnd +=
                new EventHandler<MapEventArgs>(ParentMap_ViewChangeEnd);
        }

        void ParentMap_ViewChangeEnd(object sender, MapEventArgs e)
        {
            RequestArrangeItems();
        }

        public Style ItemContainerStyle
        {
            get { return (Style)GetValue(ItemContainerStyleProperty); }
            set { SetValue(ItemContainerStyleProperty, value); }
        }

        public IList PositionalItems
        {
            get { return (IList)GetValue(PositionalItemsProperty); }
            set { SetValue(PositionalItemsProperty, value); }
        }

        private static void OnPositionalItemsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((ClusterMapItemsSelector)sender).OnPositionalItemsChanged(args.OldValue as IList, args.NewValue as IList);
        }

        private void OnPositionalItemsChanged(IList oldCollection, IList newCollection)
        {
            // Items is cleared and the selection dropped only when a previous collection existed,
            // and the handler is detached so that collection's changes stop triggering rebuilds.
            if (oldCollection != null)
            {
                this.Items.Clear();
                SelectedValue = null;
                if (oldCollection is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)oldCollection).CollectionChanged -= new NotifyCollectionChangedEventHandler(newCollection_CollectionChanged);
            }

            if (newCollection != null)
            {
                // Collections without change notification are still shown, but edits to them only
                // appear at the next view change or collection swap.
                if (newCollection is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)newCollection).CollectionChanged += new NotifyCollectionChangedEventHandler(newCollection_CollectionChanged);
                RequestArrangeItems();

            }
        }

        void newCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    {
                        #region remove selected item

                        IList oldItems = e.OldItems;
                        // A removed item that was selected is deselected, so OrgnizeClusters does
                        // not keep it pinned.
                        if (oldItems.Contains(SelectedValue))
                            SelectedValue = null;
                        #endregion

                        break;
                    }

                case NotifyCollectionChangedAction.Reset:
                    {
                        SelectedValue = null;
                        break;
                    }

            }

            // Every action, including Add and Replace, ends in a rebuild.
            RequestArrangeItems();
        }

        #region override
        protected override DependencyObject GetContainerForItemOverride()
        {
            Pushpin pp = new Pushpin();

            pp.Style = ItemContainerStyle;

            return pp;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            // Every item must implement IGeoPositional, or container setup throws.
            if (!(item is IGeoPositional))
                throw new ArgumentException("Only accept IGeoPositional items.");

            Pushpin pp = element as Pushpin;
            pp.Content = item;
            DataTemplate itemStype;
            // Clusters use ClusterTemaple and get a Hold handler; other items use the regular
            // ItemTemplate.
            if (item is GeoCluster)
            {

                itemStype = this.ClusterTemaple;

                pp.Hold += new EventHandler<GestureEventArgs>(pp_Hold);

            }
            else
            {
                itemStype = this.ItemTemplate;
            }

            pp.ContentTemplate = itemStype;

            // A binding, rather than a copied value, ties the pin's location to the item's
            // Location property.
            pp.SetBinding(Pushpin.LocationDependencyProperty, new System.Windows.Data.Binding()
            {
                Path = new System.Windows.PropertyPath("Location"),
                Source = item
            });
        }

        void pp_Hold(object sender, GestureEventArgs e)
        {
            GeoCluster gc = this.ItemContainerGenerator.ItemFromContainer(sender as DependencyObject) as GeoCluster;

            // Zooms the map to the smallest rectangle covering every member's location, and marks
            // the gesture handled so it goes no further.
            this.ParentMap.SetView(LocationRect.CreateLocationRect(from item in gc.ClusteredItems select item.Location));

            e.Handled = true;
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            // Detaches the Hold handler attached in PrepareContainerForItemOverride, so a cleared
            // container does not keep calling pp_Hold.
            if (item is GeoCluster)
            {
                (element as Control).Hold -= pp_Hold;
            }
        }
        #endregion

        #region clusting
        public void RequestArrangeItems()
        {
            // Sets the request flag first so a worker already waiting picks it up; only an idle
            // worker gets the render flag set and is started. Because the DoWork loop has no exit,
            // the worker stays busy after its first start, and later calls only set the request
            // flag.
            _hasClusterRequest.Set();
            if (!_renderThread.IsBusy)
            {
                _isRenderFree.Set();
                _renderThread.RunWorkerAsync();
            }
        }

        void _renderThread_DoWork(object sender, DoWorkEventArgs e)
        {
            // Each pass needs both a pending request and a free renderer, so a new rebuild is
            // queued only after the previous dispatched OrgnizeClusters has finished, and requests
            // arriving meanwhile merge into the next pass.
            while (true)
            {
                // wait for request
                _hasClusterRequest.WaitOne();

                // wait for ui render the previous request
                _isRenderFree.WaitOne();

                Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // re-organize the clusters
                        this.OrgnizeClusters();

                        // release the locker
                        _isRenderFree.Set();
                    });
            }
        }

        /// <summary>
        /// Runs on the UI dispatcher and rebuilds Items except for the selected entry: a selected
        /// GeoCluster keeps its identity and has its members refreshed, a selected plain item is
        /// kept and left out of clustering, and all other visible items are grouped greedily.
        /// </summary>
        private void OrgnizeClusters()
        {
            // get the pined cluster
            GeoCluster pinedCluster = this.SelectedValue as GeoCluster;

            #region clear all children before re-organize

            // if there is no pined item, clear all
            if (this.SelectedValue != null)
            {
                // if there is pined item, remove all except pined item (do not just clear as it may already being rendered, which cause the flickering of the pined item)
                var toBeRemoved = this.Items.Where((elem) => elem != SelectedValue).ToList();
                foreach (var v in toBeRemoved)
                {
                    this.Items.Remove(v);
                }
            }
            else
                this.Items.Clear();

            #endregion

            // no work to do
            if (this.PositionalItems == null || this.PositionalItems.Count == 0 || this.ParentMap == null)
                return;

            // The 20 by 20 pixel box is recentred on each seed point below, so items within 10
            // pixels of the seed on both axes fall into the same cluster.
            Rect rc = new Rect();
            rc.Width = 20;
            rc.Height = 20;


            // get all items that in current map area for cluster
            var allItems = (from IGeoPositional p in this.PositionalItems
                            select p).ToList();
            // Only items whose viewport point lies strictly inside the map bounds take part;
            // off-screen items get no pin at all.
            var visibleItems = allItems.Where(p => this.PointIsVisibleInMap(this.ParentMap.LocationToViewportPoint(p.Location))).ToList();

            if (pinedCluster != null)
            {
                // add visibel item into selected cluster
                if (PointIsVisibleInMap(this.ParentMap.LocationToViewportPoint(pinedCluster.Location)))
                {
                    var pt0 = this.ParentMap.LocationToViewportPoint(pinedCluster.Location);
                    // The pinned cluster keeps its own Location as the box centre, so its
                    // membership becomes the visible items within 10 pixels of that point.
                    rc.X = pt0.X - 10;
                    rc.Y = pt0.Y - 10;
                    var clusterItems = visibleItems.Where(p => this.IsPtInRect(this.ParentMap.LocationToViewportPoint(p.Location), rc)).ToList();

                    // add new item
                    foreach (var clusterItem in clusterItems)
                    {
                        // Existing members are not added twice, and every matched item is taken
                        // out of visibleItems so it is not clustered again below.
                        if (!pinedCluster.ClusteredItems.Contains(clusterItem))
                        {
                            pinedCluster.ClusteredItems.Add(clusterItem);
                        }

                        // clustered
                        visibleItems.Remove(clusterItem);
                    }

                    // remove item that no visible any more.
                    var removeItems = pinedCluster.ClusteredItems.Except(clusterItems).ToList();
                    // Members now outside the box or off screen are dropped, which leaves
                    // ClusteredItems equal to the freshly matched set.
                    foreach (var removeItem in removeItems)
                    {
                        pinedCluster.ClusteredItems.Remove(removeItem);
                    }
                }
                else
                {
                    // if cluster is not in current map, remove all items
                    this.Items.Clear();
                    // If the pinned cluster has scrolled out of view the selection is dropped, and
                    // the remaining visible items are then clustered normally.
                    this.SelectedValue = null;
                }
            }
            else if (SelectedValue != null)
            {
                // if no work with the cluster, but has a pined item, make sure it is displayed in map
                if (!this.Items.Contains(SelectedValue))
                    this.Items.Add(SelectedValue);

                // clustered
                visibleItems.Remove(SelectedValue as IGeoPositional);
            }

            // start clustering now

            // simple clustering
            while (visibleItems.Count != 0)
            {
                // create a new cluster
                GeoCluster cluster = new GeoCluster();

                // add first item
                cluster.ClusteredItems.Add(visibleItems[0]);

                // set location to first item
                cluster.Location = visibleItems[0].Location;
                // Each new cluster is seeded by the first remaining item, and only items inside
                // the box around that seed join, with no chaining from other members. For a seed
                // at (100, 50) the box spans X 90 to 110 and Y 40 to 60; a point at (110.9, 60.4)
                // joins because IsPtInRect truncates it to (110, 60), while (111, 50) starts a
                // later cluster.
                var pt = this.ParentMap.LocationToViewportPoint(visibleItems[0].Location);
                rc.X = pt.X - 10;
                rc.Y = pt.Y - 10;

                // find all item in the radiu
                for (int i = 1; i < visibleItems.Count; i++)
                {
                    var newPt = this.ParentMap.LocationToViewportPoint(visibleItems[i].Location);

                    // distance between two neigbout item is less than 10, then cluster them
                    if (IsPtInRect(newPt, rc))
                    {
                        cluster.ClusteredItems.Add(visibleItems[i]);
                    }
                }

                // remove all clusted item from visibile collection
                foreach (var item in cluster.ClusteredItems)
                {
                    // The seed is always removed here, so every pass shrinks visibleItems and the
                    // loop ends.
                    visibleItems.Remove(item);
                }

                // if the cluster still only has one item, display it as normal pushpin
                if (cluster.ClusteredItems.Count == 1)
                    this.Items.Add(cluster.ClusteredItems[0]);
                else
                    this.Items.Add(cluster);
            }

            GC.Collect();
        }

        private bool PointIsVisibleInMap(System.Windows.Point point)
        {
            // Strict comparisons exclude points lying exactly on the map edge; the bounds are the
            // map's ActualWidth and ActualHeight in viewport pixels.
            return point.X > 0 && point.X < this.ParentMap.ActualWidth
              && point.Y > 0 && point.Y < this.ParentMap.ActualHeight;
        }

        private bool IsPtInRect(System.Windows.Point pt, System.Windows.Rect rc)
        {
            // The point and the rectangle edges are truncated to int before comparing, and the
            // edges count as inside.
            return (int)pt.X >= (int)rc.Left
                     && (int)pt.X <= (int)rc.Right
                     && (int)pt.Y >= (int)rc.Top
                     && (int)pt.Y <= (int)rc.Bottom;
        }

        #endregion
    }
}
