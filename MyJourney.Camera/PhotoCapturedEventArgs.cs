/*
 * Event data for MyCamera: the saved camera-roll Picture after a photo, and the file name and
 * thumbnail once a recording starts.
 */
using System;
using Microsoft.Xna.Framework.Media;
namespace MyJourney.Camera
{
    public class PhotoCapturedEventArgs : EventArgs
    {
        public Picture Picture { get; set; }
    }

    public class VideoCaptureStartedEventArgs : EventArgs
    {
        public string FileName { get; set; }

        public System.Windows.Media.Imaging.WriteableBitmap Thumbnail { get; set; }
    }
}
