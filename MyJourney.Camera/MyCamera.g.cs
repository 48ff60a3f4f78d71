#pragma warning disable 1591

namespace MyJourney.Camera {
    
    
    /// <summary>
    /// MyCamera
    /// </summary>
    public partial class MyCamera : System.Windows.Controls.UserControl {
        
        internal System.Windows.Controls.UserControl userControl;
        
        internal System.Windows.Media.Animation.Storyboard sbRecording;
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.VisualStateGroup VisualStateGroup;
        
        internal System.Windows.VisualState PhotoMode;
        
        internal System.Windows.VisualState VideoMode;
        
        internal System.Windows.VisualState OffMode;
        
        internal System.Windows.Shapes.Rectangle viewfinderRectangle;
        
        internal Microsoft.Phone.Controls.ListPicker flushModes;
        
        internal Coding4Fun.Phone.Controls.RoundToggleButton roundToggleButton;
        
        internal System.Windows.Controls.Border border;
        
        internal System.Windows.Controls.StackPanel stackPanel;
        
        internal System.Windows.Controls.Image image;
        
        internal System.Windows.Controls.TextBlock recordingIndicator;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/MyJourney.Camera;component/MyCamera.xaml", System.UriKind.Relative));
            this.userControl = ((System.Windows.Controls.UserControl)(this.FindName("userControl")));
            this.sbRecording = ((System.Windows.Media.Animation.Storyboard)(this.FindName("sbRecording")));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.VisualStateGroup = ((System.Windows.VisualStateGroup)(this.FindName("VisualStateGroup")));
            this.PhotoMode = ((System.Windows.VisualState)(this.FindName("PhotoMode")));
            this.VideoMode = ((System.Windows.VisualState)(this.FindName("VideoMode")));
            this.OffMode = ((System.Windows.VisualState)(this.FindName("OffMode")));
            this.viewfinderRectangle = ((System.Windows.Shapes.Rectangle)(this.FindName("viewfinderRectangle")));
            this.flushModes = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("flushModes")));
            this.roundToggleButton = ((Coding4Fun.Phone.Controls.RoundToggleButton)(this.FindName("roundToggleButton")));
            this.border = ((System.Windows.Controls.Border)(this.FindName("border")));
            this.stackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel")));
            this.image = ((System.Windows.Controls.Image)(this.FindName("image")));
            this.recordingIndicator = ((System.Windows.Controls.TextBlock)(this.FindName("recordingIndicator")));
        }
    }
}

#pragma warning restore 1591
