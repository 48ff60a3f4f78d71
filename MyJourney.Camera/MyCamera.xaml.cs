/*
 * A user control that runs the phone camera in one of three modes chosen by the CaptureType
 * dependency property: still photos through PhotoCamera, video through a CaptureSource feeding a
 * FileSink in isolated storage, or off. Every mode change first releases the old mode's device,
 * then switches the visual state and builds the new device, which paints the viewfinder rectangle
 * through the liveVideoBrush field. The hardware shutter key is subscribed while the mode is not
 * Off. A full press toggles recording in video mode or takes a picture in photo mode. Results
 * leave through the PhotoCaptured and VideoCaptureStarted events, and Dispose works by setting the
 * mode back to Off.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Coding4Fun.Phone.Controls;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace MyJourney.Camera
{
    public partial class MyCamera : UserControl, IDisposable
    {
        /// <summary>
        /// The default is Off, so no device or shutter subscription exists until a mode is set. The
        /// callback fires only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty CaptureTypeProperty =  DependencyProperty.Register("CaptureType", typeof(CaptureType), typeof(MyCamera), 
            new PropertyMetadata(CaptureType.Off, OnCaptureTypePropertyChanged));

        /// <summary>
        /// Raised after a photo has been written to the camera roll, carrying the saved Picture.
        /// </summary>
        public event EventHandler<PhotoCapturedEventArgs> PhotoCaptured;

        /// <summary>
        /// Raised when the snapshot requested at the start of a recording arrives, with the sink's
        /// file name.
        /// </summary>
        public event EventHandler<VideoCaptureStartedEventArgs> VideoCaptureStarted;
        
        private VideoBrush liveVideoBrush;
        private CaptureSource captureSource;
        private VideoCaptureDevice videoCaptureDevice;
        private FileSink fileSink;
        /// <summary>
        /// True from a successful start of recording until StopVideoRecording. The shutter handler
        /// uses it to choose between start and stop.
        /// </summary>
        private bool isRecording = false;
        /// <summary>
        /// Set for the duration of a start or stop call. OnShutterKeyPressed ignores presses while
        /// it is true.
        /// </summary>
        private bool isVideoOperting = false;
        /// <summary>
        /// Serves both as the .mp4 file name and as the zero point for the elapsed-time text.
        /// </summary>
        private DateTime dtRecordingStart;
        private Storyboard _sbRecording;
        private DispatcherTimer tmRecording;

        private PhotoCamera photoCamera;
        /// <summary>
        /// Blocks a second CaptureImage call until CaptureCompleted, or a failed call, clears it.
        /// </summary>
        private bool isCaputring = false;

        /// <summary>
        /// Candidate flash modes. Only those the current camera reports as supported are added to
        /// the picker.
        /// </summary>
        public FlashMode[] _allFlashModes = new FlashMode[] { FlashMode.Auto, FlashMode.On, FlashMode.Off, FlashMode.RedEyeReduction };
        /// <summary>
        /// Makes sure the picker is filled once, even though a new PhotoCamera is created and
        /// initialized on each switch to Photo.
        /// </summary>
        private bool _bFlushModesCreated = false;

        public MyCamera()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(MyCamera_Loaded);
        }

        void MyCamera_Loaded(object sender, RoutedEventArgs e)
        {
            // The "as" cast yields null if the resource key holds something other than a
            // Storyboard.
            this._sbRecording = this.Resources["sbRecording"] as Storyboard;
        }

        public CaptureType CaptureType
        {
            get { return (CaptureType)GetValue(CaptureTypeProperty); }
            set { SetValue(CaptureTypeProperty, value); }
        }

        /// <summary>
        /// Forwards the old and new values to the instance whose property changed.
        /// </summary>
        private static void OnCaptureTypePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as MyCamera).OnCaptureTypeChanged((CaptureType)args.OldValue,(CaptureType)args.NewValue);
        }

        /// <summary>
        /// Runs in two passes: release what the old mode owned, then enter the new mode. Shutter
        /// handlers are attached only when leaving Off and detached only when entering Off, so
        /// moving between Photo and Video keeps a single subscription. Example: Off to Photo
        /// subscribes and creates the PhotoCamera. Photo to Video disposes the PhotoCamera and
        /// builds the recorder without touching the subscription.
        /// </summary>
        private void OnCaptureTypeChanged(CaptureType oldType,CaptureType newType)
        {
            switch (oldType)
            {
                case CaptureType.Photo:
                    this.DisposePhotoCamera();
                    break;
                case CaptureType.Video:
                    this.DisposeVideoRecorder();
                    break;
                case CaptureType.Off:
                    if (newType != CaptureType.Off)
                    {
                        CameraButtons.ShutterKeyHalfPressed += new EventHandler(OnShutterKeyHalfPressed);
                        CameraButtons.ShutterKeyPressed += new EventHandler(OnShutterKeyPressed);
                        CameraButtons.ShutterKeyReleased += new EventHandler(OnShutterKeyReleased);
                    }
                    break;
            }

            switch (newType)
            {
                case CaptureType.Photo:
                    VisualStateManager.GoToState(this, this.PhotoMode.Name, true);
                    InitializePhotoCamrea();
                    break;
                case CaptureType.Video:
                    VisualStateManager.GoToState(this, this.VideoMode.Name, true);
                    this.InitializeVideoRecorder();
                    break;
                case CaptureType.Off:
                    VisualStateManager.GoToState(this, this.OffMode.Name, true);
                    if (oldType != CaptureType.Off)
                    {
                        // A fresh delegate for the same target and method compares equal, so these
                        // lines remove the handlers added when leaving Off.
                        CameraButtons.ShutterKeyHalfPressed -= new EventHandler(OnShutterKeyHalfPressed);
                        CameraButtons.ShutterKeyPressed -= new EventHandler(OnShutterKeyPressed);
                        CameraButtons.ShutterKeyReleased -= new EventHandler(OnShutterKeyReleased);
                    }
                    break;
            }
        }

        /// <summary>
        /// Write-only. Only the two landscape values rotate the viewfinder, to 0 or 180 degrees;
        /// any other orientation keeps the last rotation. The rectangle's RenderTransform must be a
        /// CompositeTransform for the cast to work.
        /// </summary>
        public Microsoft.Phone.Controls.PageOrientation Orientation{
            set
            {
                switch (value)
                {
                    case Microsoft.Phone.Controls.PageOrientation.LandscapeLeft:
                        (viewfinderRectangle.RenderTransform as CompositeTransform).Rotation = 0;
                        break;
                    case Microsoft.Phone.Controls.PageOrientation.LandscapeRight:
                        (viewfinderRectangle.RenderTransform as CompositeTransform).Rotation = 180;
                        break;
                }
            }
        }
        #region video

        /// <summary>
        /// Builds the video pipeline only when captureSource is null. DisposeVideoRecorder nulls
        /// it, so each new Video session starts fresh. The preview starts only if a default video
        /// device exists, but the sink and timer are created either way.
        /// </summary>
        private void InitializeVideoRecorder()
        {
            if (captureSource == null)
            {
                this.captureSource = new CaptureSource();
                this.fileSink = new FileSink();
                this.videoCaptureDevice = CaptureDeviceConfiguration.GetDefaultVideoCaptureDevice();

                captureSource.CaptureFailed += new EventHandler<ExceptionRoutedEventArgs>(OnCaptureFailed);

                if (this.videoCaptureDevice != null)
                {
                    liveVideoBrush = new VideoBrush();
                    liveVideoBrush.SetSource(captureSource);
                    liveVideoBrush.Stretch = Stretch.Uniform;
                    // Puts the transform's pivot at the middle of the brush, so any rotation or
                    // scale applied to it turns about the centre.
                    liveVideoBrush.RelativeTransform = new CompositeTransform()
                    {
                        CenterX = 0.5,
                        CenterY = 0.5
                    };
                    this.viewfinderRectangle.Fill = this.liveVideoBrush;

                    captureSource.Start();
                }

                // Started and stopped with each recording to refresh the elapsed-time text.
                tmRecording = new DispatcherTimer();

                tmRecording.Tick += new EventHandler(tmRecording_Tick);
            }
        }

        void tmRecording_Tick(object sender, EventArgs e)
        {
            // Hours come from TotalHours, so runs longer than a day keep counting. Example: 1 h 5
            // min 9 s shows "Recording 01:05:09".
            TimeSpan elapsed = DateTime.Now - dtRecordingStart;
            this.recordingIndicator.Text = string.Format("Recording {0:00}:{1:00}:{2:00}", (int)elapsed.TotalHours, elapsed.Minutes, elapsed.Seconds);
        }
        /// <summary>
        /// Brings back the live preview once a recording ends. It reattaches the brush and restarts
        /// the source, but only from the Stopped state. Exceptions end the call without being
        /// shown.
        /// </summary>
        private void StartVideoPreview()
        {
            try
            {
                if (captureSource.VideoCaptureDevice != null && captureSource.State == CaptureState.Stopped)
                {
                    liveVideoBrush.SetSource(captureSource);
                    this.viewfinderRectangle.Fill = this.liveVideoBrush;
                    captureSource.Start();
                }
            }
            catch (Exception)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                });
            }
        }
        /// <summary>
        /// The source is stopped, the FileSink is attached while it is stopped, and then it is
        /// restarted so frames go to the file as well as to the viewfinder. The timer and
        /// storyboard start alongside.
        /// </summary>
        private void StartVideoRecording()
        {
            this.isVideoOperting = true;

            try
            {
                if (captureSource.VideoCaptureDevice != null)
                {
                    captureSource.Stop();

                    this.fileSink.CaptureSource = captureSource;

                    this.dtRecordingStart = DateTime.Now;
                    // The yyyyMMddHHmmss pattern gives fourteen digits to the second, then ".mp4".
                    // Two starts within the same second get the same name.
                    this.fileSink.IsolatedStorageFileName = string.Format("{0:yyyyMMddHHmmss}.mp4", this.dtRecordingStart);

                    this.tmRecording.Start();

                    this.captureSource.Start();

                    this._sbRecording.Begin();

                    this.isRecording = true;

                    // Requests one frame as the recording's thumbnail. Its handler unsubscribes
                    // itself and raises VideoCaptureStarted.
                    this.captureSource.CaptureImageCompleted += new EventHandler<CaptureImageCompletedEventArgs>(captureVideoThumbnailImageCompleted);
                    this.captureSource.CaptureImageAsync();
                }
            }
            catch (Exception ex)
            {
                // isRecording is the last flag set in the try block. If it is still false, the
                // timer and animation started above are rolled back. The message box is queued on
                // the dispatcher.
                if (!this.isRecording)
                {
                    this.tmRecording.Stop();
                    this._sbRecording.Stop();
                }
                this.Dispatcher.BeginInvoke(() =>
                {
                    MessageBox.Show(ex.Message);
                });
            }
            finally
            {
                // Cleared on every exit path, so the next shutter press is accepted.
                this.isVideoOperting = false;
            }
        }

        /// <summary>
        /// Unsubscribes first so a later CaptureImageAsync does not run this handler again. The
        /// event is raised only without an error and while the sink still exists; the file name is
        /// read from the sink at that moment.
        /// </summary>
        void captureVideoThumbnailImageCompleted(object sender, CaptureImageCompletedEventArgs e)
        {
            ((CaptureSource)sender).CaptureImageCompleted -= captureVideoThumbnailImageCompleted;

            if (e.Error == null && fileSink != null)
                this.NotifyVideoCaptureStarted(fileSink.IsolatedStorageFileName,e.Result);
        }
        /// <summary>
        /// Acts only on a running source. Stopping it, then detaching the sink and clearing its
        /// file name, ends the recording; the preview then restarts without a sink.
        /// </summary>
        private void StopVideoRecording()
        {
            this.isVideoOperting = true;

            try
            {
                if (captureSource.VideoCaptureDevice != null && captureSource.State == CaptureState.Started)
                {
                    captureSource.Stop();
                    tmRecording.Stop();

                    fileSink.CaptureSource = null;
                    fileSink.IsolatedStorageFileName = null;

                    this._sbRecording.Stop();

                    this.isRecording = false;

                    // The source is now Stopped, which is the state StartVideoPreview requires
                    // before restarting it.
                    this.StartVideoPreview();
                }
            }
            catch (Exception)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                });
            }
            finally
            {
                isVideoOperting = false;
            }
        }

        /// <summary>
        /// Stops any recording first so the sink is detached, then stops the preview and drops
        /// every video object. Nulling captureSource is what lets InitializeVideoRecorder rebuild
        /// on the next switch to Video.
        /// </summary>
        private void DisposeVideoRecorder()
        {
            if (captureSource != null)
            {
                if (isRecording)
                    StopVideoRecording();
                if (captureSource.VideoCaptureDevice != null && captureSource.State == CaptureState.Started)
                {
                    captureSource.Stop();
                }
                captureSource.CaptureFailed -= new EventHandler<ExceptionRoutedEventArgs>(OnCaptureFailed);
                captureSource = null;
                videoCaptureDevice = null;
                fileSink = null;
                liveVideoBrush = null;
            }
        }
        private void OnCaptureFailed(object sender, ExceptionRoutedEventArgs e)
        {
        }
        #endregion
        #region photo

        /// <summary>
        /// Creates the PhotoCamera and wires its events only if none exists. The viewfinder is
        /// pointed at the camera immediately, while the flash options wait for the Initialized
        /// event.
        /// </summary>
        public void InitializePhotoCamrea()
        {
            if (photoCamera == null)
            {
                photoCamera = new PhotoCamera();  

                photoCamera.Initialized += new System.EventHandler<Microsoft.Devices.CameraOperationCompletedEventArgs>(photoCamera_Initialized);

                photoCamera.AutoFocusCompleted += new EventHandler<CameraOperationCompletedEventArgs>(photoCamera_AutoFocusCompleted);

                photoCamera.CaptureImageAvailable += new EventHandler<Microsoft.Devices.ContentReadyEventArgs>(photoCamera_CaptureImageAvailable);
                photoCamera.CaptureThumbnailAvailable += new EventHandler<ContentReadyEventArgs>(photoCamera_CaptureThumbnailAvailable);
                photoCamera.CaptureCompleted += new EventHandler<CameraOperationCompletedEventArgs>(photoCamera_CaptureCompleted);

                this.liveVideoBrush = new VideoBrush();

                liveVideoBrush.Stretch = Stretch.Uniform;
                liveVideoBrush.RelativeTransform = new CompositeTransform()
                {
                    CenterX = 0.5,
                    CenterY = 0.5
                };

                this.liveVideoBrush.SetSource(photoCamera);
                this.viewfinderRectangle.Fill = this.liveVideoBrush;
            }
        }

        /// <summary>
        /// Unhooks the handlers, disposes the camera and resets isCaputring so a later Photo
        /// session can shoot again.
        /// </summary>
        private void DisposePhotoCamera()
        {
            if (this.photoCamera != null)
            {
                this.photoCamera.Initialized -= new System.EventHandler<Microsoft.Devices.CameraOperationCompletedEventArgs>(photoCamera_Initialized);

                this.photoCamera.AutoFocusCompleted -= new EventHandler<CameraOperationCompletedEventArgs>(photoCamera_AutoFocusCompleted);

                this.photoCamera.CaptureStarted -= new System.EventHandler(photoCamera_CaptureStarted);
                this.photoCamera.CaptureImageAvailable -= new EventHandler<Microsoft.Devices.ContentReadyEventArgs>(photoCamera_CaptureImageAvailable);
                this.photoCamera.CaptureCompleted -= new EventHandler<CameraOperationCompletedEventArgs>(photoCamera_CaptureCompleted);

                this.photoCamera.Dispose();
                this.photoCamera = null;
                this.isCaputring = false;

                this.liveVideoBrush = null;
            }
        }

        /// <summary>
        /// The picker work is posted to the UI thread. The list is filled once, but the TwoWay
        /// binding is rebuilt every time, because each Photo session has a new PhotoCamera. Picking
        /// an item therefore sets FlashMode on the current camera.
        /// </summary>
        private void photoCamera_Initialized(object sender, Microsoft.Devices.CameraOperationCompletedEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (!_bFlushModesCreated)
                {
                    foreach (FlashMode fm in _allFlashModes)
                    {
                        if (photoCamera.IsFlashModeSupported(fm))
                            flushModes.Items.Add(fm);
                    }
                    _bFlushModesCreated = true;
                }
                flushModes.SetBinding(ListPicker.SelectedItemProperty, new Binding("FlashMode")
                {
                    Source = photoCamera,
                    Mode = BindingMode.TwoWay
                });
            });
        }
        /// <summary>
        /// Letting go of the shutter cancels any autofocus still running.
        /// </summary>
        private void OnShutterKeyReleased(object sender, EventArgs e)
        {
            if (this.photoCamera != null)
            {
                this.photoCamera.CancelFocus();
            }
        }

        /// <summary>
        /// A half press starts autofocus, only on cameras that report focus support.
        /// </summary>
        private void OnShutterKeyHalfPressed(object sender, EventArgs e)
        {
            if (this.photoCamera != null)
            {
                if (this.photoCamera.IsFocusSupported)
                {
                    this.photoCamera.Focus();
                }
            }
        }

        /// <summary>
        /// Video takes precedence. While captureSource exists, a press toggles recording, unless a
        /// start or stop is still running. In Photo mode, a press starts a capture unless one is
        /// already pending. isCaputring is set before CaptureImage and cleared by CaptureCompleted
        /// or by the catch below.
        /// </summary>
        private void OnShutterKeyPressed(object sender, EventArgs e)
        {
            if (this.captureSource != null)
            {
                if (this.isVideoOperting == false)
                {
                    if (this.isRecording)
                    {
                        this.StopVideoRecording();
                    }
                    else
                    {
                        this.StartVideoRecording();
                    }
                }
            }
            else if (this.photoCamera != null)
            {
                if (!this.isCaputring)
                {
                    this.isCaputring = true;
                    try
                    {
                        photoCamera.CaptureImage();
                    }
                    catch (InvalidOperationException)
                    {
                        // the camera is not initialized yet: this press takes no photo
                        this.isCaputring = false;
                    }
                }
            }

        }

        void photoCamera_AutoFocusCompleted(object sender, CameraOperationCompletedEventArgs e)
        {
            
        }

        void photoCamera_CaptureThumbnailAvailable(object sender, ContentReadyEventArgs e)
        {
            
        }

        /// <summary>
        /// Rewinds the stream so the whole image is saved, stores it in the camera roll, then
        /// raises PhotoCaptured with the saved Picture.
        /// </summary>
        void photoCamera_CaptureImageAvailable(object sender, Microsoft.Devices.ContentReadyEventArgs e)
        {
            // Same to-the-second naming as the video files, with ".jpg".
            var imageName = string.Format("{0:yyyyMMddHHmmss}.jpg", DateTime.Now);

            // After the image is captured notify the Media Library it changed so it appers in the Pictures Hub
            e.ImageStream.Position = 0;

            Picture pic;

            using (MediaLibrary library = new MediaLibrary())
            {
                pic = library.SavePictureToCameraRoll(imageName, e.ImageStream);
            }
            // The stream is closed once it has been saved, so subscribers receive only the
            // Picture.
            e.ImageStream.Close();

            this.NotifyPhotoCaptured(pic);
        }

        void photoCamera_CaptureCompleted(object sender, CameraOperationCompletedEventArgs e)
        {
            // Lets the next full press start a new capture.
            this.isCaputring = false;
        }

        void photoCamera_CaptureStarted(object sender, EventArgs e)
        {
            
        }

        private void NotifyPhotoCaptured(Picture pic)
        {
            if (PhotoCaptured != null)
                PhotoCaptured(this, new PhotoCapturedEventArgs() { Picture = pic });
        }

        /// <summary>
        /// Passes the sink's file name and the snapshot bitmap to any subscribers.
        /// </summary>
        private void NotifyVideoCaptureStarted(string fileName, WriteableBitmap thumbnail)
        {
            if (VideoCaptureStarted != null)
                VideoCaptureStarted(this, new VideoCaptureStartedEventArgs()
                {
                    FileName = fileName,
                    Thumbnail = thumbnail
                });
        }
        #endregion

        /// <summary>
        /// Setting Off runs the change callback, which releases the active device and detaches the
        /// shutter handlers. If the mode is already Off, nothing changes.
        /// </summary>
        public void Dispose()
        {
            this.CaptureType = CaptureType.Off;
        }

        /// <summary>
        /// The on-screen toggle starts and stops recording directly, without the captureSource and
        /// isVideoOperting checks that the shutter path makes.
        /// </summary>
        private void ToggleSwitch_Checked(object sender, RoutedEventArgs e)
        {
            this.StartVideoRecording();
        }

        private void ToggleSwitch_Unchecked(object sender, RoutedEventArgs e)
        {
            this.StopVideoRecording();
        }
    }

    /// <summary>
    /// Off is the property default and the only mode with no camera device and no shutter
    /// subscription.
    /// </summary>
    public enum CaptureType
    {
        Photo,
        Video,
        Off
    }
}
