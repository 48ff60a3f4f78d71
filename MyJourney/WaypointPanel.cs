/*
 * Templated control that shows a waypoint, or a cluster of waypoints, in a popup holding a list
 * and a detail viewer. Setting WayPoint opens the popup and fills the list: a single waypoint is
 * listed and selected, a cluster is bound through its ClusteredItems with nothing selected, and
 * null closes the popup. Selecting a list item raises WaypointDetailShown and plays the show
 * storyboard; clearing the selection raises WaypointDetailHide and plays the hide storyboard. The
 * phone's back key undoes these one step at a time, and the named template parts must exist, since
 * OnApplyTemplate fetches them and the Loaded handler already uses the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using MyJourney.App.Database;
namespace MyJourney.App
{
    public class WaypointPanel:Control
    {
        public event EventHandler<WaypointDetailShownEventArgs> WaypointDetailShown;
        public event EventHandler WaypointDetailHide;
        public event EventHandler PopupOpend;
        public event EventHandler PopupClosed;

        public static readonly DependencyProperty WayPointProperty =
            DependencyProperty.Register("WayPoint", typeof(IGeoPositional), typeof(WaypointPanel), new PropertyMetadata(null, new PropertyChangedCallback(OnWayPointPropertyChanged)));

        public WaypointPanel()
        {
            // Makes the control take its default style and template from the theme resources keyed
            // by this type.
            this.DefaultStyleKey = typeof(WaypointPanel);
            this.Loaded += new RoutedEventHandler(WaypointPanel_Loaded);
            this.Unloaded += new RoutedEventHandler(WaypointPanel_Unloaded);
        }

        /// <summary>
        /// Subscribing at Loaded and unsubscribing at Unloaded keeps the frame-wide back key
        /// handler alive only while the panel is in the tree; by then OnApplyTemplate must have set
        /// _waypointsGrid.
        /// </summary>
        void WaypointPanel_Loaded(object sender, RoutedEventArgs e)
        {
            PhoneApplicationFrame phoneAppFrame =
                      Application.Current.RootVisual as PhoneApplicationFrame;
            phoneAppFrame.BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(BackKeyPress);
            _waypointsGrid.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(waypointGrid_SelectionChanged);
        }

        void WaypointPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            PhoneApplicationFrame phoneAppFrame =
                      Application.Current.RootVisual as PhoneApplicationFrame;
            phoneAppFrame.BackKeyPress -= new EventHandler<System.ComponentModel.CancelEventArgs>(BackKeyPress);
            _waypointsGrid.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(waypointGrid_SelectionChanged);
        }

        /// <summary>
        /// With an item selected, the press clears it, returning to the list, and is cancelled so
        /// the page stays. Otherwise it clears WayPoint, which closes the popup, and the press is
        /// left uncancelled.
        /// </summary>
        void BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_waypointsGrid.SelectedValue != null)
            {
                _waypointsGrid.SelectedValue = null;
                e.Cancel = true;
            }
            else
            {
                WayPoint = null;
            }
        }

        /// <summary>
        /// Template parts are fetched with as-casts, so a missing or wrongly typed part ends up
        /// null; the popup's own opened and closed events are re-raised from this control with the
        /// popup as sender.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _popup = this.GetTemplateChild("popup") as PopupPanel;
            _popup.PopupOpened += (s, e) => { if (PopupOpend != null) PopupOpend(s, e); };
            _popup.PopupClosed += (s, e) => { if (PopupClosed != null) PopupClosed(s, e); };
            _waypointsGrid = this.GetTemplateChild("waypointGrid") as System.Windows.Controls.ListBox;
            _waypointViwer = this.GetTemplateChild("waypointViwer") as WaypointViewer;
            _stHideDetailViewer = this.GetTemplateChild("HideWaypointViewer") as Storyboard;
            _stShowDetailViewer = this.GetTemplateChild("ShowWaypointViewer") as Storyboard;
            _isLoaded = true;
        }

        /// <summary>
        /// Runs for every selection change, including those made in code by OnWayPointChanged,
        /// BackKeyPress and DeleteCurrentWaypoint. The event argument holds null when the selected
        /// item is not a WayPoint.
        /// </summary>
        private void waypointGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_waypointsGrid.SelectedItem != null)
            {
                if (WaypointDetailShown != null)
                {
                    WaypointDetailShown(this, new WaypointDetailShownEventArgs() { Waypoint = _waypointsGrid.SelectedItem as WayPoint });
                }
                _stShowDetailViewer.Begin();
            }
            else
            {
                if (WaypointDetailHide != null)
                {
                    WaypointDetailHide(this, new EventArgs());
                }
                _stHideDetailViewer.Begin();
            }

        }

        private PopupPanel _popup;
        private ListBox _waypointsGrid;
        private WaypointViewer _waypointViwer;
        private Storyboard _stHideDetailViewer;
        private Storyboard _stShowDetailViewer;
        private bool _isLoaded;

        public IGeoPositional WayPoint
        {
            get { return (IGeoPositional)GetValue(WayPointProperty); }
            set { SetValue(WayPointProperty, value); }
        }

        private static void OnWayPointPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((WaypointPanel)sender).OnWayPointChanged(args.OldValue as IGeoPositional, args.NewValue as IGeoPositional);
        }

        /// <summary>
        /// Example: a single WayPoint w becomes the list [w] and is selected, which through
        /// waypointGrid_SelectionChanged raises WaypointDetailShown with w. A GeoCluster is bound
        /// through ClusteredItems on the current WayPoint value. Null first clears the selection,
        /// running the hide path, then ClearValue removes whichever list or binding was set, then
        /// the popup closes. Any other IGeoPositional opens the popup without touching the list.
        /// </summary>
        private void OnWayPointChanged(IGeoPositional oldWp, IGeoPositional newWp)
        {
            if (newWp != null)
            {

                _popup.IsOpen = true;
                if (newWp is WayPoint)
                {
                    this._waypointsGrid.ItemsSource = new List<WayPoint> { newWp as WayPoint };
                    this._waypointsGrid.SelectedValue = newWp;
                }
                else if (newWp is GeoCluster)
                {
                    this._waypointsGrid.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, new Binding("ClusteredItems") { Source = WayPoint });
                    this._waypointsGrid.SelectedValue = null;
                }
            }
            else
            {
                this._waypointsGrid.SelectedValue = null;
                this._waypointsGrid.ClearValue(System.Windows.Controls.ItemsControl.ItemsSourceProperty);
                _popup.IsOpen = false;
            }
        }

        /// <summary>
        /// Does nothing when the viewer has no waypoint. The viewer's video stream is released
        /// before the waypoint is deleted through the app's JourneysManager; clearing the selection
        /// afterwards plays the hide storyboard and raises WaypointDetailHide.
        /// </summary>
        public void DeleteCurrentWaypoint()
        {
            if (_waypointViwer.WayPoint != null)
            {
                App app = Application.Current as App;
                _waypointViwer.videoViewer.ReleaseStream();
                app.JourneysManager.DeleteWaypoint(_waypointViwer.WayPoint);
                this._waypointsGrid.SelectedItem = null;
            }
        }
    }

    /// <summary>
    /// Carries the selected waypoint to WaypointDetailShown handlers.
    /// </summary>
    public class WaypointDetailShownEventArgs : EventArgs
    {
        public WayPoint Waypoint { get; set; }
    }
}
