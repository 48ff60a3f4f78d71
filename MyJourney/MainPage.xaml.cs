/*
 * The main map page of the app. On its first Loaded event it shows a privacy prompt, and only
 * acceptance runs OnLoad, which takes the shared journeys manager from App, starts the ad timer
 * loop, subscribes to manager, layer and waypoint panel events, and begins loading data if it is
 * not loaded yet. Most of those handlers swap the ApplicationBar between keyed resources to match
 * trip selection, waypoint display and tracking state. Map appearance comes from the
 * CurrentMapTile and MapMode dependency properties, which are saved to PhoneApplicationService
 * state on navigating away and restored on return.
 */
using System;
using System.Collections.ObjectModel;
using System.Device.Location;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Coding4Fun.Phone.Controls;
using Google.AdMob.Ads.WindowsPhone7;
using Google.AdMob.Ads.WindowsPhone7.WPF;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Maps;
using Microsoft.Phone.Controls.Maps.Core;
using Microsoft.Phone.Shell;
using MyJourney.App.Content;
using MyJourney.App.Database;

namespace MyJourney.App
{
    /// <summary>
    /// Picks the icon for a waypoint's media type from the two ImageSource properties set in XAML.
    /// Any other enum value gives null, and a value that is not a WayPointMediaType fails the
    /// unboxing cast.
    /// </summary>
    public class MediaTypeToImageValueConverter : IValueConverter
    {
        public ImageSource ImageIcon { get; set; }
        public ImageSource VideoIcon { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ImageSource src = null;
            switch ((WayPointMediaType)value)
            {
                case WayPointMediaType.Image:
                    src = ImageIcon;
                    break;
                case WayPointMediaType.Video:
                    src = VideoIcon;
                    break;

            }
            return src;
        }

        /// <summary>
        /// Used one way only; converting back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public enum JourneysManagmentMode
    {
        Photos,
        Trackings
    }

    /// <summary>
    /// Turns a TileSourceMode into its localized label. A mode outside the two cases yields the
    /// empty string.
    /// </summary>
    public class MapModeToStringValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var mode = (TileSourceMode)value;
            string txt = "";
            switch(mode)
            {
                case TileSourceMode.Road:
                    txt = Strings.RodeMode;
                    break;
                case TileSourceMode.Satellite:
                    txt = Strings.SatelliteMode;
                    break;
            }
            return txt;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 地图显示模式
    /// </summary>
    public enum TileSourceMode
    {
        Road,
        Satellite
    };

    /// <summary>
    /// Tile source built from a fixed URL template with a {quadkey} placeholder. Its Name is what
    /// OnNavigatedTo matches when restoring the saved map, so it must stay unique within
    /// SupportedMapTiles.
    /// </summary>
    public class BingMapCN : NamedTileSource
    {

        public BingMapCN()
            : base("http://r2.tiles.ditu.live.com/tiles/r{quadkey}.png?g=4")
        {
            Name = "Bing Map CN-zh";
        }

        /// <summary>
        /// Left empty, so this source does nothing when its TileMode changes between Road and
        /// Satellite.
        /// </summary>
        protected override void OnTileModeChanged(TileSourceMode oldMode, TileSourceMode newMode)
        { 
            
        }
    }

    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// 操作数据库的主对象，存取操作必须使用 JourneysManager  属性
        /// 因为提供 System.Windows.Binding 操作
        /// </summary>
        public static readonly DependencyProperty JourneysManagerProperty =
            DependencyProperty.Register("JourneysManager",
            typeof(AppJourneysManager),
            typeof(MainPage),
            new PropertyMetadata(null));
        /// <summary>
        /// Null until the privacy prompt is accepted and OnLoad assigns it from App;
        /// MainPage_BackKeyPress checks for null for that reason.
        /// </summary>
        public AppJourneysManager JourneysManager
        {
            get { return (AppJourneysManager)GetValue(JourneysManagerProperty); }
            set { SetValue(JourneysManagerProperty, value); }
        }

        /// <summary>
        /// Registered with a change callback so that assigning a tile, from XAML or from
        /// OnNavigatedTo, reconfigures the map at once.
        /// </summary>
        public static readonly DependencyProperty CurrentMapTileProperty =
            DependencyProperty.Register("CurrentMapTile",
            typeof(NamedTileSource),
            typeof(MainPage),
            new PropertyMetadata(null, OnCurrentMapTilePropertyChanged));

        /// <summary>
        /// 当前地图风格
        /// </summary>
        public NamedTileSource CurrentMapTile
        {
            get { return (NamedTileSource)GetValue(CurrentMapTileProperty); }
            set { SetValue(CurrentMapTileProperty, value); }
        }

        /// <summary>
        /// Static callback required by the dependency property system; it forwards old and new
        /// values to the instance method.
        /// </summary>
        private static void OnCurrentMapTilePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as MainPage).OnCurrentMapTileChanged(args.OldValue as NamedTileSource, args.NewValue as NamedTileSource);
        }

        /// <summary>
        /// 当地图风格更改
        /// </summary>
        /// <param name="oldTile"></param>
        /// <param name="newTile"></param>
        private void OnCurrentMapTileChanged(NamedTileSource oldTile, NamedTileSource newTile)
        {
            // The default source is never put into tileLayer, since it is drawn through map.Mode
            // instead, so only other sources need removing.
            if (oldTile != null && !(oldTile is DefaultBingMapTileSource))
            {
                tileLayer.TileSources.Remove(oldTile);
            }
            if (newTile != null)
            {
                // The default source is shown by choosing map.Mode from MapMode. Other sources
                // switch the map to the bare mercator mode, take the current MapMode as their
                // TileMode before being added, and are drawn through the tile layer.
                if (newTile is DefaultBingMapTileSource)
                {
                    OnMapModeChanged();
                }
                else
                {
                    map.Mode = _mecratorMode;
                    newTile.TileMode = MapMode;
                    tileLayer.TileSources.Add(newTile);
                }
            }
        }

        /// <summary>
        /// Mode instances are created once and reused on every switch. The aerial mode is built
        /// with labels on and serves as the Satellite choice for the default source.
        /// </summary>
        Microsoft.Phone.Controls.Maps.RoadMode _bingmapRoadMode = new RoadMode();
        Microsoft.Phone.Controls.Maps.Core.MercatorMode _mecratorMode = new MercatorMode();
        Microsoft.Phone.Controls.Maps.AerialMode _bingmapHybridMode = new AerialMode(true);

        /// <summary>
        /// 地图模式的 DependencyProperty
        /// 当前地图模式
        /// </summary>
        public static readonly DependencyProperty MapModeProperty =
            DependencyProperty.Register("MapMode",
            typeof(TileSourceMode),
            typeof(MainPage),
            new PropertyMetadata(TileSourceMode.Road, OnMapModePropertyChanged));
        /// <summary>
        /// Defaults to Road. Setting it calls OnMapModeChanged, which applies it to whichever tile
        /// source is current.
        /// </summary>
        public TileSourceMode MapMode
        {
            get { return (TileSourceMode)GetValue(MapModeProperty); }
            set { SetValue(MapModeProperty, value); }
        }

        /// <summary>
        /// Static callback that forwards to the instance method; the old and new values are not
        /// needed because the current values are read there.
        /// </summary>
        private static void OnMapModePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as MainPage).OnMapModeChanged();
        }

        /// <summary>
        /// 当地图模式更改
        /// </summary>
        private void OnMapModeChanged()
        {
            // With the default source and Satellite, map.Mode becomes the labelled aerial mode.
            // With any other source and Satellite, only that source's TileMode changes and
            // map.Mode stays the mercator mode set by OnCurrentMapTileChanged.
            if (CurrentMapTile is DefaultBingMapTileSource)
            {
                switch (MapMode)
                {
                    case TileSourceMode.Road:
                        map.Mode = _bingmapRoadMode;
                        break;
                    case TileSourceMode.Satellite:
                        map.Mode = _bingmapHybridMode;
                        break;
                }
            }
            else
            {
                CurrentMapTile.TileMode = MapMode;
            }
        }

        /// <summary>
        /// 存储支持的地图格式
        /// </summary>
        ObservableCollection<NamedTileSource> _supportedMapTiles;

        /// <summary>
        /// 支持的地图格式集合
        /// </summary>
        public ObservableCollection<NamedTileSource> SupportedMapTiles
        {
            // Filled in the constructor. Index 0 is the source used when no saved state exists, so
            // list order matters.
            get { return _supportedMapTiles; }
        }

        /// <summary>
        /// 页面退出时，保存上次使用的地图格式
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // The tile is stored by Name, not by object, because the restore looks it up again by
            // that Name in a fresh list.
            base.OnNavigatedFrom(e);
            PhoneApplicationService.Current.State["MapSource"] = CurrentMapTile.Name;
            PhoneApplicationService.Current.State["MapMode"] = MapMode;
        }

        /// <summary>
        /// 页面跳转时恢复上次使用的地图格式
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Single requires exactly one source with the saved Name and throws on none or
            // several. CurrentMapTile is set before MapMode so that the restored mode is applied
            // to the restored tile.
            if (PhoneApplicationService.Current.State.Keys.Contains("MapSource"))
            {
                //恢复上次保存的地图格式
                CurrentMapTile = SupportedMapTiles.Single<NamedTileSource>(
                    tile => tile.Name == (string)PhoneApplicationService.Current.State["MapSource"]);
                MapMode = (TileSourceMode)PhoneApplicationService.Current.State["MapMode"];
            }
            else
            {
                //默认
                CurrentMapTile = SupportedMapTiles[0];
            }
        }

        /// <summary>
        /// The tile list is built before InitializeComponent. SupportedMapTiles raises no change
        /// notification, so it has to exist before anything reads it.
        /// </summary>
        public MainPage()
        {
            _supportedMapTiles = new ObservableCollection<NamedTileSource> 
            { 
                new OpenStreetTileSource(),
                new BingMapCN(),
                new GoogleMapTileSource(),
                new DefaultBingMapTileSource()
            };
            this.BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(MainPage_BackKeyPress);
            InitializeComponent();
            // Data loading waits for Loaded rather than the constructor because it happens only
            // after the privacy prompt is answered.
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        /// <summary>
        /// 加载完成数据库后打开UI界面
        /// </summary>
        private void OnDataLoaded()
        {
            // Runs on the UI thread through Dispatcher.BeginInvoke from the LoadingEnd handler. It
            // hides the loading overlay and shows the idle bar.
            progressOverlay.Visibility = Visibility.Collapsed;
            ApplicationBar = Resources["appBarIdle"] as ApplicationBar;
        }

        /// <summary>
        /// GPS的第一个定位位置，定位地图到GPS当前位置
        /// </summary>
        private void GPSWatcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            // Unknown fixes are ignored. The first known one centres the map at zoom 5 and
            // unsubscribes, so later fixes do not pull the view back. Removing a new delegate
            // works because delegates compare equal by target and method.
            if (!e.Position.Location.IsUnknown)
            {
                map.Center = e.Position.Location;
                map.ZoomLevel = 5;
                //像素首个有效GPS位置后立即关闭事件注册
                JourneysManager.GPSWatcher.PositionChanged -= new EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>(GPSWatcher_PositionChanged);
            }
        }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself first, so a later Loaded event on the same page instance
            // does not show the privacy prompt again.
            this.Loaded -= new RoutedEventHandler(MainPage_Loaded);
            ShowPrivacy();
        }

        /// <summary>
        /// Only called after the user allows the privacy request. JourneysManager is assigned first
        /// because nearly every later line dereferences it.
        /// </summary>
        private void OnLoad()
        {
            JourneysManager = (Application.Current as App).JourneysManager;
            LocalizeApplicationBars();

            // The single-argument Timer constructor leaves both timers unarmed. Nothing fires
            // until an ad event calls RestartAdTimer.
            _adTimer = new System.Threading.Timer(OnAdTimer);
            _hideAdTimer = new System.Threading.Timer(OnAddHideTimer);

            // Ad events are marshalled to the UI thread before touching storyboards. A failure
            // hides the banner and retries after AD_TIMER.
            this.AdBox.AdFailed += (s, args) =>
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    (Resources["sbHideAd"] as Storyboard).Begin();
                    RestartAdTimer();
                }));
            };

            // On success the banner is shown, the next ad is scheduled, and hiding is scheduled.
            // For example, an ad received at 0 s is hidden at 30 s and the next one is requested
            // at 60 s.
            this.AdBox.AdReceived += (s, args) =>
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    (Resources["sbShowAd"] as Storyboard).Begin();
                    RestartAdTimer();
                    RestartHideAdTimer();
                }));
            };

            JourneysManager.TrackStarted += new EventHandler(OnTrackStarted);
            JourneysManager.TrackEnded += new EventHandler(OnTrackEnded);
            //注册地图旅程集合层选择后事件
            tripsLayer.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(tripsLayer_SelectionChanged);

            // Chooses the bar for the shown waypoint's media type. Any other type leaves the
            // current bar in place.
            wayPointViewer.WaypointDetailShown += (s, args) =>
            {
                switch (args.Waypoint.MediaType)
                {
                    case WayPointMediaType.Image:
                        ApplicationBar = Resources["appBarPhotoSelected"] as ApplicationBar;
                        break;
                    case WayPointMediaType.Video:
                        ApplicationBar = Resources["appBarVideoSelected"] as ApplicationBar;
                        break;
                }
            };

            wayPointViewer.WaypointDetailHide += (s, args) =>
            {
                ApplicationBar = Resources["appBarWaypointClusterSelected"] as ApplicationBar;
            };

            wayPointViewer.PopupOpend += (s, args) =>
            {
                ApplicationBar = Resources["appBarWaypointClusterSelected"] as ApplicationBar; 
            };

            // Once the waypoint popup closes, the bar goes back to the one that matches trip
            // selection and tracking state, as in tripsLayer_SelectionChanged and OnTrackStarted.
            wayPointViewer.PopupClosed += (s, args) =>
            {
                if (tripsLayer.SelectedValue == null)
                {
                    OnNoneTripSelected();
                }
                else
                {
                    if (JourneysManager.IsTracking)
                    {
                        ApplicationBar = Resources["appBarTracking"] as ApplicationBar;
                    }
                    else
                    {
                        ApplicationBar = Resources["appBarTripSelected"] as ApplicationBar;
                    }
                }
            };

            // Subscribed here and removed inside the handler after the first known fix; see
            // GPSWatcher_PositionChanged.
            JourneysManager.GPSWatcher.PositionChanged += new EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>(GPSWatcher_PositionChanged);

            // When the manager is already loaded, the overlay, loading handlers and AsyncLoad are
            // all skipped.
            if (!JourneysManager.IsLoaded)
            {
                progressOverlay.Visibility = Visibility.Visible;
                loadingInfo.Text = Strings.LoadingMessage;
                // Both handlers are attached before AsyncLoad is called, so no loading event is
                // raised before they exist.
                JourneysManager.LoadingEnd += (sender, e) =>
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OnDataLoaded();
                    }));
                };

                // The handler updates the label and bar on the UI thread. For example, Processed
                // 12 of PhotosCount 40 gives the loading text followed by "12/40", Maximum 40 and
                // Value 12.
                JourneysManager.LoadingProgressChanged += (s, e) => 
                {
                    Dispatcher.BeginInvoke(new Action(() => 
                    { 
                        loadingInfo.Text = Strings.LoadingMessage + string.Format("{0}/{1}",e.Processed,e.PhotosCount);
                        loadingProgressBar.Maximum = e.PhotosCount;
                        loadingProgressBar.Value = e.Processed;
                    }));
                };
                JourneysManager.AsyncLoad();
            }
        }

        private System.Threading.Timer _adTimer;
        private System.Threading.Timer _hideAdTimer;
        /// <summary>
        /// Due times in milliseconds: 60 seconds until the next ad request and 30 seconds until a
        /// shown ad is hidden.
        /// </summary>
        long AD_TIMER = 60000;
        long HIDE_AD_TIMER = 30000;

        private void RestartAdTimer()
        {
            // The period is Infinite, so the timer fires once. Each call re-arms it from now and
            // replaces any pending due time.
            _adTimer.Change(AD_TIMER, Timeout.Infinite);
        }

        private void RestartHideAdTimer()
        {
            _hideAdTimer.Change(HIDE_AD_TIMER, Timeout.Infinite);
        }

        private void PauseHideAdTimer()
        {
            // Disarms the hide timer without disposing it, so RestartHideAdTimer can arm it again.
            _hideAdTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Timer callbacks run on a thread-pool thread, so all work is dispatched to the UI thread.
        /// ShowNewAd leads to AdReceived or AdFailed, which re-arm this timer and keep the refresh
        /// loop going.
        /// </summary>
        private void OnAdTimer(object state)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The location is attached to the ad only when the watcher has a known fix;
                // otherwise the ad is requested without updating it.
                if (!JourneysManager.GPSWatcher.Position.Location.IsUnknown)
                {
                    // Set the GPS on the ad view 
                    var gpsCoordinates = new GpsLocation();
                    gpsCoordinates.Latitude = JourneysManager.GPSWatcher.Position.Location.Latitude;
                    gpsCoordinates.Longitude = JourneysManager.GPSWatcher.Position.Location.Longitude;
                    gpsCoordinates.Accuracy = JourneysManager.GPSWatcher.Position.Location.HorizontalAccuracy;

                    this.AdBox.GpsLocation = gpsCoordinates;
                }

                this.AdBox.ShowNewAd();
            }));
        }

        /// <summary>
        /// The hide timer is disarmed before the hide storyboard starts, so it cannot fire again
        /// until the next AdReceived re-arms it.
        /// </summary>
        private void OnAddHideTimer(object state)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                PauseHideAdTimer();
                (Resources["sbHideAd"] as Storyboard).Begin(); 
            }));
        }


        /// <summary>
        ///  应用程序条本地化
        /// </summary>
        public void LocalizeApplicationBars()
        {
            // Texts are set by index, so the indices must match the order of buttons and menu
            // items in each XAML ApplicationBar resource. Reordering a bar in XAML means changing
            // these lines too.
            var bar = Resources["appBarIdle"] as ApplicationBar;
            (bar.Buttons[0] as ApplicationBarIconButton).Text = Strings.MyLocation;
            (bar.Buttons[1] as ApplicationBarIconButton).Text = Strings.Shot;
            (bar.MenuItems[0] as ApplicationBarMenuItem).Text = Strings.ChangeMap;
            (bar.MenuItems[1] as ApplicationBarMenuItem).Text = Strings.NewTrack;

            bar = Resources["appBarTracking"] as ApplicationBar;
            (bar.Buttons[0] as ApplicationBarIconButton).Text = Strings.MyLocation;
            (bar.Buttons[1] as ApplicationBarIconButton).Text = Strings.Shot;
            (bar.MenuItems[0] as ApplicationBarMenuItem).Text = Strings.FinishTracking;
            (bar.MenuItems[1] as ApplicationBarMenuItem).Text = Strings.ChangeMap;


            bar = Resources["appBarTripSelected"] as ApplicationBar;
            (bar.Buttons[0] as ApplicationBarIconButton).Text = Strings.MyLocation;
            (bar.Buttons[1] as ApplicationBarIconButton).Text = Strings.Shot;
            (bar.MenuItems[0] as ApplicationBarMenuItem).Text = Strings.NewTrack;
            (bar.MenuItems[1] as ApplicationBarMenuItem).Text = Strings.ChangeMap;
            (bar.MenuItems[2] as ApplicationBarMenuItem).Text = Strings.DeleteTrack;

            bar = Resources["appBarWaypointClusterSelected"] as ApplicationBar;
            (bar.Buttons[0] as ApplicationBarIconButton).Text = Strings.Location;
            (bar.Buttons[1] as ApplicationBarIconButton).Text = Strings.MyLocation;
            (bar.Buttons[2] as ApplicationBarIconButton).Text = Strings.Shot;
            (bar.MenuItems[0] as ApplicationBarMenuItem).Text = Strings.ChangeMap;

            bar = Resources["appBarPhotoSelected"] as ApplicationBar;
            (bar.Buttons[0] as ApplicationBarIconButton).Text = Strings.Location;
            (bar.Buttons[1] as ApplicationBarIconButton).Text = Strings.MyLocation;
            (bar.Buttons[2] as ApplicationBarIconButton).Text = Strings.Shot;
            (bar.MenuItems[0] as ApplicationBarMenuItem).Text = Strings.ChangeMap;

            bar = Resources["appBarVideoSelected"] as ApplicationBar;
            (bar.Buttons[0] as ApplicationBarIconButton).Text = Strings.Location;
            (bar.Buttons[1] as ApplicationBarIconButton).Text = Strings.MyLocation;
            (bar.Buttons[2] as ApplicationBarIconButton).Text = Strings.Shot;
            (bar.MenuItems[0] as ApplicationBarMenuItem).Text = Strings.ChangeMap;
            (bar.MenuItems[1] as ApplicationBarMenuItem).Text = Strings.DeleteVideo;
        }

        /// <summary>
        /// Left button (allow) continues with OnLoad. The right button, or closing the box with no
        /// choice (None), quits the app, so the page never runs without consent.
        /// </summary>
        private void ShowPrivacy()
        {
            CustomMessageBox box = new CustomMessageBox
            {
                Caption = Strings.PrivacyRequestHeader,
                Message = Strings.PrivacyRequestMessage,
                LeftButtonContent = Strings.Allow,
                RightButtonContent = Strings.NotAllow,
                IsFullScreen = false
            };
            box.Dismissed += (s1, e1) =>
            {
                switch (e1.Result)
                {
                    case CustomMessageBoxResult.LeftButton:
                        OnLoad();
                        break;
                    case CustomMessageBoxResult.RightButton:
                    case CustomMessageBoxResult.None:
                        (Application.Current as App).QuitApp();
                        break;
                }
            };
            box.Show();
        }


        /// <summary>
        /// 显示当前行程边界
        /// </summary>
        private void OnTrackEnded(object sender, EventArgs e)
        {
            // Ending a track shows the finished trip's bounds and switches to the trip-selected
            // bar.
            ShowTripBound();
            ApplicationBar = Resources["appBarTripSelected"] as ApplicationBar;
        }

        /// <summary>
        /// 开始跟随GPS当前位置
        /// </summary>
        private void OnTrackStarted(object sender, EventArgs e)
        {
            //开始记录位置亦开始跟随
            FocusOnGPSLocation();
            // The tracking bar carries the finish-tracking menu item. Trace_Click decides between
            // start and end from IsTracking.
            ApplicationBar = Resources["appBarTracking"] as ApplicationBar;
        }

        /// <summary>
        /// 根据当前行程层的当前项目进选择的项目，切换主界面导航条
        /// </summary>
        private void tripsLayer_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A null SelectedValue means the selection was cleared.
            if (tripsLayer.SelectedValue == null)
            {
                OnNoneTripSelected();
            }
            else
            {
                OnTripSelected();
            }
        }

        /// <summary>
        /// 开始行程跟踪
        /// </summary>
        private void Trace_Click(object sender, EventArgs e)
        {
            // Acts as a toggle. The manager's TrackStarted or TrackEnded event then updates the
            // view and bar, not this handler.
            if (!JourneysManager.IsTracking)
            {
                JourneysManager.StartTracking();
            }
            else
            {
                JourneysManager.EndTracking();
            }
        }

        /// <summary>
        /// 当没有行程被选择
        /// </summary>
        private void OnNoneTripSelected()
        {
            ApplicationBar = Resources["appBarIdle"] as ApplicationBar;
        }

        /// <summary>
        /// 当一个行程被选择
        /// </summary>
        private void OnTripSelected()
        {
            // While tracking, selecting a trip changes neither the view nor the bar, so the
            // tracking bar stays and the map keeps the GPS focus.
            if (!JourneysManager.IsTracking)
            {
                ShowTripBound();
                ApplicationBar = Resources["appBarTripSelected"] as ApplicationBar;
            }
        }

        private void locateGPS_Click(object sender, EventArgs e)
        {
            FocusOnGPSLocation();
        }

        private void locateWaypoint_Click(object sender, EventArgs e)
        {
            FocusOnSelectedWayPoint();
        }

        private void shot_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/CapturePage.xaml", UriKind.Relative));
        }

        private void deleteWaypoint_click(object sender, EventArgs e)
        {
            // Nothing happens unless a waypoint is selected and the user answers OK.
            if (waypointsLayer.SelectedValue != null)
            {
                if (MessageBox.Show(Strings.RUSure, Strings.DeleteVideo, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    wayPointViewer.DeleteCurrentWaypoint();
                }
            }
        }

        /// <summary>
        /// 删除当前选择的行程
        /// </summary>
        private void deleteJourney_click(object sender, EventArgs e)
        {
            // Nothing happens unless the selected item is a Journey and the user answers OK.
            var journey = tripsLayer.SelectedValue as Journey;
            if (journey != null)
            {
                if (MessageBox.Show(Strings.RUSure, Strings.DeleteTrack, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    JourneysManager.DeleteJourney(journey);
                }
            }
        }

        /// <summary>
        /// 定位地图到设备的GPS当前位置
        /// </summary>
        public void FocusOnGPSLocation()
        {
            // Does nothing while the location is unknown. Zoom 17 is much closer than the zoom 5
            // used for the first fix at startup.
            if (!JourneysManager.GPSWatcher.Position.Location.IsUnknown)
            {
                map.Center = JourneysManager.GPSWatcher.Position.Location;
                map.ZoomLevel = 17;
            }
        }

        /// <summary>
        /// 显示当前选择的活动的边界
        /// </summary>
        public void ShowTripBound()
        {
            var journey = tripsLayer.SelectedValue as Journey;
            if (journey == null)
            {
                return;
            }
            // When the journey has a bound, the view fits it. When Bound is null, the map is only
            // centred on Location and the zoom level is kept.
            var bound = journey.Bound;
            if (bound != null)
            {             
                map.SetView(bound);
            }
            else
            {
                map.Center = journey.Location;
            }
        }

        /// <summary>
        /// 地图定位到当前选择的航点上
        /// </summary>
        public void FocusOnSelectedWayPoint()
        {
            // Any selected item that implements IGeoPositional can be centred on.
            var positional = waypointsLayer.SelectedValue as IGeoPositional;
            map.Center = positional.Location;
        }    

        private void MainPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string text = Strings.QuestionQuitApp;
            // JourneysManager is still null if the privacy prompt has not been accepted, hence the
            // null check.
            if (JourneysManager != null && JourneysManager.IsTracking)
            {// 如果正在记录活动,退出之前先询问是否关掉记录
                text = Strings.QuestionQuitAppAndStopTracking;
            }
            // Choosing Cancel sets e.Cancel and keeps the page. OK lets the back navigation go
            // ahead.
            e.Cancel = MessageBox.Show(text, "", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel;
        }

        private void _mitSetMapTile_Click(object sender, EventArgs e)
        {
            // Toggles the map configuration panel open or closed.
            mapConfig.IsOpen = !mapConfig.IsOpen;
        }
    }

    /// <summary>
    /// A settable GeoCoordinate; FocusOnSelectedWayPoint reads it to centre the map on a selected
    /// waypoint.
    /// </summary>
    public interface IGeoPositional
    {
        GeoCoordinate Location { get; set; }
    }

}
