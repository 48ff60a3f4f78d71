/*
 * Code-behind for a map marker control that follows a GeoCoordinateWatcher. Assigning GPSWatcher
 * moves the event subscriptions from any previous watcher to the new one, and each later
 * PositionChanged places the control on the map through MapLayer.SetPosition and copies the course
 * into Heading. Every watcher status, whether read at load, on assignment or from StatusChanged,
 * passes through SetStatus, which switches the control among the four GPSValueStates visual states
 * declared on the class.
 */
#region Using Directives

using System.Device.Location;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls.Maps;

#endregion

namespace MyJourney.App
{
    /// <summary>
    /// Shows the user's position and direction on the <see cref="Map"/> control.
    /// Add the user's own location to Map.Children and set GPSWatcher to an instance of
    /// <see cref="GeoCoordinateWatcher"/>; the control then positions itself with
    /// <see cref="MapLayer.SetPosition(DependencyObject, GeoCoordinate)"/> and updates Heading.
    /// </summary>
    [TemplateVisualState(Name = "Disabled", GroupName = "GPSValueStates")]
    [TemplateVisualState(Name = "NoData", GroupName = "GPSValueStates")]
    [TemplateVisualState(Name = "Initializing", GroupName = "GPSValueStates")]
    [TemplateVisualState(Name = "Ready", GroupName = "GPSValueStates")]
    public partial class Locator : UserControl
    {

        /// <summary>
        /// Defaults to NaN, so before any position arrives Heading holds no direction rather than
        /// 0.
        /// </summary>
        public static readonly DependencyProperty HeadingProperty =
                    DependencyProperty.Register("Heading", typeof(double), typeof(Locator), new PropertyMetadata(double.NaN));


        /// <summary>
        /// Get or set the direction the user is heading.
        /// </summary>
        public double Heading
        {
            get { return (double)GetValue(HeadingProperty); }
            set { SetValue(HeadingProperty, value); }
        }

        public static readonly DependencyProperty GPSWatcherProperty =
            DependencyProperty.Register("GPSWatcher", typeof(GeoCoordinateWatcher), typeof(Locator), new PropertyMetadata(null, new PropertyChangedCallback(GPSWatcherPropertyChanged)));

        public GeoCoordinateWatcher GPSWatcher
        {
            get { return (GeoCoordinateWatcher)GetValue(GPSWatcherProperty); }
            set { SetValue(GPSWatcherProperty, value); }
        }

        /// <summary>
        /// Static callback for the dependency property; it hands the old and new watchers to the
        /// instance so the subscriptions can be swapped.
        /// </summary>
        private static void GPSWatcherPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((Locator)obj).OnGPSWatcherChanged(args.OldValue as GeoCoordinateWatcher, args.NewValue as GeoCoordinateWatcher);
        }
        /// <summary>
        /// Unsubscribes from the old watcher before subscribing to the new one, so a replaced
        /// watcher stops moving this control; the old one leaves the control in Disabled, which
        /// stays if the new value is null.
        /// </summary>
        void OnGPSWatcherChanged(GeoCoordinateWatcher oldWatcher, GeoCoordinateWatcher newWatcher)
        {
            if (oldWatcher != null)
            {
                oldWatcher.PositionChanged -= new System.EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>(watcher_PositionChanged);
                oldWatcher.StatusChanged -= new System.EventHandler<GeoPositionStatusChangedEventArgs>(newWatcher_StatusChanged);
                SetStatus(GeoPositionStatus.Disabled);
            }

            if (newWatcher != null)
            {
                newWatcher.PositionChanged += new System.EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>(watcher_PositionChanged);
                newWatcher.StatusChanged += new System.EventHandler<GeoPositionStatusChangedEventArgs>(newWatcher_StatusChanged);
                // The new watcher's current status and, when known, its last position are applied
                // at once instead of waiting for its next event, so a watcher that is already
                // Ready shows immediately.
                SetStatus(newWatcher.Status);
                if (!newWatcher.Position.Location.IsUnknown)
                {
                    MapLayer.SetPosition(this, newWatcher.Position.Location);
                    Heading = newWatcher.Position.Location.Course;
                }
            }
        }

        void newWatcher_StatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
        {
            SetStatus(e.Status);
        }



        public Locator()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(Locator_Loaded);
        }

        /// <summary>
        /// Applies the status again once the control is loaded; with no watcher assigned it shows
        /// Disabled.
        /// </summary>
        void Locator_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetStatus(GPSWatcher == null ? GeoPositionStatus.Disabled : GPSWatcher.Status);
        }

        /// <summary>
        /// Maps each GeoPositionStatus value to the visual state of the same name, with
        /// transitions; any other value leaves the current state as it is.
        /// </summary>
        private void SetStatus(GeoPositionStatus statu)
        {
            switch (statu)
            {
                case GeoPositionStatus.Disabled:
                    VisualStateManager.GoToState(this, "Disabled",true);
                    break;
                case GeoPositionStatus.Initializing:
                    VisualStateManager.GoToState(this, "Initializing",true);
                    break;
                case GeoPositionStatus.NoData:
                    VisualStateManager.GoToState(this, "NoData",true);
                    break;
                case GeoPositionStatus.Ready:
                    VisualStateManager.GoToState(this, "Ready",true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs for every position fix: moves the control to the fix's location on the map and
        /// copies its course into Heading.
        /// </summary>
        void watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            MapLayer.SetPosition(this, e.Position.Location);
            Heading = e.Position.Location.Course;
        }
    }
}
