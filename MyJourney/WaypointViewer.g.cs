#pragma warning disable 1591

namespace MyJourney.App {
    
    
    /// <summary>
    /// WaypointViewer
    /// </summary>
    public partial class WaypointViewer : System.Windows.Controls.UserControl {
        
        internal System.Windows.Controls.UserControl userControl;
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.Image photoViewer;
        
        internal MyJourney.App.VideoPlayer videoViewer;
        
        internal Coding4Fun.Phone.Controls.ChatBubbleTextBox _descTxtBox;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/MyJourney;component/WaypointViewer.xaml", System.UriKind.Relative));
            this.userControl = ((System.Windows.Controls.UserControl)(this.FindName("userControl")));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.photoViewer = ((System.Windows.Controls.Image)(this.FindName("photoViewer")));
            this.videoViewer = ((MyJourney.App.VideoPlayer)(this.FindName("videoViewer")));
            this._descTxtBox = ((Coding4Fun.Phone.Controls.ChatBubbleTextBox)(this.FindName("_descTxtBox")));
        }
    }
}

#pragma warning restore 1591
