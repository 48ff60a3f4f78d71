#pragma warning disable 1591

namespace MyJourney.App {
    
    
    /// <summary>
    /// CapturePage
    /// </summary>
    public partial class CapturePage : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal MyJourney.Camera.MyCamera cam;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/MyJourney;component/CapturePage.xaml", System.UriKind.Relative));
            this.cam = ((MyJourney.Camera.MyCamera)(this.FindName("cam")));
        }
    }
}

#pragma warning restore 1591
