// Stand-in for the phone's camera: Microsoft.Devices (PhotoCamera, CameraButtons, FlashMode) and Silverlight's
// capture (CaptureSource, FileSink, VideoCaptureDevice). Plain shells: there is no camera here, so nothing is
// ever captured and no event is raised.
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace Microsoft.Devices
{
    public enum FlashMode
    {
        On = 1,
        Off = 2,
        Auto = 3,
        RedEyeReduction = 4
    }

    public class CameraOperationCompletedEventArgs : EventArgs
    {
    }

    public class ContentReadyEventArgs : EventArgs
    {
        public Stream ImageStream { get; set; }
    }

    public static class CameraButtons
    {
        public static event EventHandler ShutterKeyHalfPressed;
        public static event EventHandler ShutterKeyPressed;
        public static event EventHandler ShutterKeyReleased;
    }

    public class PhotoCamera : IDisposable
    {
        /// <summary>
        /// Always false here; the phone reports whether its camera can autofocus.
        /// </summary>
        public bool IsFocusSupported { get { return false; } }

        public event EventHandler<CameraOperationCompletedEventArgs> Initialized;
        public event EventHandler<CameraOperationCompletedEventArgs> AutoFocusCompleted;
        public event EventHandler CaptureStarted;
        public event EventHandler<ContentReadyEventArgs> CaptureImageAvailable;
        public event EventHandler<ContentReadyEventArgs> CaptureThumbnailAvailable;
        public event EventHandler<CameraOperationCompletedEventArgs> CaptureCompleted;

        public bool IsFlashModeSupported(FlashMode mode)
        {
            // Always false here; the phone answers per mode.
            return false;
        }

        public void Focus()
        {
        }

        public void CancelFocus()
        {
        }

        public void CaptureImage()
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace System.Windows.Media
{
    public enum CaptureState
    {
        Stopped,
        Started,
        Failed
    }

    public class VideoCaptureDevice
    {
    }

    public static class CaptureDeviceConfiguration
    {
        public static VideoCaptureDevice GetDefaultVideoCaptureDevice()
        {
            // Null here; Silverlight returns the default camera when there is one.
            return null;
        }
    }

    public class CaptureImageCompletedEventArgs : EventArgs
    {
        public Exception Error { get; set; }
        public WriteableBitmap Result { get; set; }
    }

    public class CaptureSource
    {
        public VideoCaptureDevice VideoCaptureDevice { get; set; }
        /// <summary>
        /// Stays Stopped here; in Silverlight, Start sets it to Started.
        /// </summary>
        public CaptureState State { get; private set; }

        public event EventHandler<ExceptionRoutedEventArgs> CaptureFailed;
        public event EventHandler<CaptureImageCompletedEventArgs> CaptureImageCompleted;

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void CaptureImageAsync()
        {
        }
    }

    public class FileSink
    {
        public CaptureSource CaptureSource { get; set; }
        public string IsolatedStorageFileName { get; set; }
    }
}
