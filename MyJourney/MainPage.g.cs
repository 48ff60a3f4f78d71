#pragma warning disable 1591

namespace MyJourney.App {
    
    
    /// <summary>
    /// MainPage
    /// </summary>
    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal Microsoft.Phone.Controls.PhoneApplicationPage phoneApplicationPage;
        
        internal System.Windows.Media.Animation.Storyboard sbShowAd;
        
        internal System.Windows.Media.Animation.Storyboard sbHideAd;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal System.Windows.Controls.Border border;
        
        internal Microsoft.Phone.Controls.Maps.Map map;
        
        internal Microsoft.Phone.Controls.Maps.MapTileLayer tileLayer;
        
        internal System.Windows.Controls.Image endingPoint;
        
        internal Locator GPSLocator;
        
        internal ClusterMapItemsSelector tripsLayer;
        
        internal ClusterMapItemsSelector waypointsLayer;
        
        internal WaypointPanel wayPointViewer;
        
        internal MapConfigPanel mapConfig;
        
        internal Coding4Fun.Phone.Controls.ProgressOverlay progressOverlay;
        
        internal System.Windows.Controls.TextBlock loadingInfo;
        
        internal System.Windows.Controls.ProgressBar loadingProgressBar;
        
        internal System.Windows.Controls.StackPanel AdContainner;
        
        internal Google.AdMob.Ads.WindowsPhone7.WPF.BannerAd AdBox;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/MyJourney;component/MainPage.xaml", System.UriKind.Relative));
            this.phoneApplicationPage = ((Microsoft.Phone.Controls.PhoneApplicationPage)(this.FindName("phoneApplicationPage")));
            this.sbShowAd = ((System.Windows.Media.Animation.Storyboard)(this.FindName("sbShowAd")));
            this.sbHideAd = ((System.Windows.Media.Animation.Storyboard)(this.FindName("sbHideAd")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.border = ((System.Windows.Controls.Border)(this.FindName("border")));
            this.map = ((Microsoft.Phone.Controls.Maps.Map)(this.FindName("map")));
            this.tileLayer = ((Microsoft.Phone.Controls.Maps.MapTileLayer)(this.FindName("tileLayer")));
            this.endingPoint = ((System.Windows.Controls.Image)(this.FindName("endingPoint")));
            this.GPSLocator = ((Locator)(this.FindName("GPSLocator")));
            this.tripsLayer = ((ClusterMapItemsSelector)(this.FindName("tripsLayer")));
            this.waypointsLayer = ((ClusterMapItemsSelector)(this.FindName("waypointsLayer")));
            this.wayPointViewer = ((WaypointPanel)(this.FindName("wayPointViewer")));
            this.mapConfig = ((MapConfigPanel)(this.FindName("mapConfig")));
            this.progressOverlay = ((Coding4Fun.Phone.Controls.ProgressOverlay)(this.FindName("progressOverlay")));
            this.loadingInfo = ((System.Windows.Controls.TextBlock)(this.FindName("loadingInfo")));
            this.loadingProgressBar = ((System.Windows.Controls.ProgressBar)(this.FindName("loadingProgressBar")));
            this.AdContainner = ((System.Windows.Controls.StackPanel)(this.FindName("AdContainner")));
            this.AdBox = ((Google.AdMob.Ads.WindowsPhone7.WPF.BannerAd)(this.FindName("AdBox")));
        }
    }
}

#pragma warning restore 1591
