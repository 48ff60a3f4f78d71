#pragma warning disable 1591

namespace MyJourney.App {
    
    
    /// <summary>
    /// Locator
    /// </summary>
    public partial class Locator : System.Windows.Controls.UserControl {
        
        internal System.Windows.Controls.UserControl userControl;
        
        internal System.Windows.VisualStateGroup GPSStates;
        
        internal System.Windows.VisualState Ready;
        
        internal System.Windows.VisualState NoData;
        
        internal System.Windows.VisualState Disabled;
        
        internal System.Windows.VisualState Initializing;
        
        internal System.Windows.Shapes.Ellipse bg;
        
        internal System.Windows.Controls.Image image;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/MyJourney;component/Locator.xaml", System.UriKind.Relative));
            this.userControl = ((System.Windows.Controls.UserControl)(this.FindName("userControl")));
            this.GPSStates = ((System.Windows.VisualStateGroup)(this.FindName("GPSStates")));
            this.Ready = ((System.Windows.VisualState)(this.FindName("Ready")));
            this.NoData = ((System.Windows.VisualState)(this.FindName("NoData")));
            this.Disabled = ((System.Windows.VisualState)(this.FindName("Disabled")));
            this.Initializing = ((System.Windows.VisualState)(this.FindName("Initializing")));
            this.bg = ((System.Windows.Shapes.Ellipse)(this.FindName("bg")));
            this.image = ((System.Windows.Controls.Image)(this.FindName("image")));
        }
    }
}

#pragma warning restore 1591
