/*
 * Camera page that turns each captured photo or started video into a waypoint stamped with the
 * current time and GPS location, then hands it to the app's journeys manager. The camera control
 * raises PhotoCaptured and VideoCaptureStarted, and both handlers build a WayPoint with a
 * thumbnail before calling AddWayPoint. Navigation events save and restore the capture mode in the
 * application state, and the camera is switched Off while the page is not shown.
 */
using System;
using System.Windows.Navigation;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using MyJourney.Camera;
using MyJourney.App.Database;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;


namespace MyJourney.App
{
    public partial class CapturePage : PhoneApplicationPage
    {
        public CapturePage()
        {
            InitializeComponent();

            // Forwards each page orientation change to the camera control.
            this.OrientationChanged += new EventHandler<Microsoft.Phone.Controls.OrientationChangedEventArgs>(CapturePage_OrientationChanged);


            #region Events handling

            cam.PhotoCaptured += new EventHandler<MyJourney.Camera.PhotoCapturedEventArgs>(cam_PhotoCaptured);
            cam.VideoCaptureStarted += new EventHandler<VideoCaptureStartedEventArgs>(cam_VideoCaptureStarted);

            #endregion
        }

        void CapturePage_OrientationChanged(object sender, Microsoft.Phone.Controls.OrientationChangedEventArgs e)
        {
            cam.Orientation = e.Orientation;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            // Save the capture type when navigating away to keep reusing it when come back
            PhoneApplicationService.Current.State["CaptureType"] = this.cam.CaptureType;

            // Stop the capture preview
            this.cam.CaptureType = CaptureType.Off;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // On the first visit no mode is stored, so Photo is the default; afterwards the mode
            // saved by OnNavigatedFrom replaces the Off set on leaving.
            if (!PhoneApplicationService.Current.State.Keys.Contains("CaptureType"))
            {
                this.cam.CaptureType = CaptureType.Photo;
            }
            else
            {
                this.cam.CaptureType = (CaptureType)PhoneApplicationService.Current.State["CaptureType"];
            }
        }

        void cam_VideoCaptureStarted(object sender, VideoCaptureStartedEventArgs e)
        {
            WayPoint wayPoint = new WayPoint()
            {
                TimeStamp = DateTime.Now,
                Location = (Application.Current as App).JourneysManager.GPSWatcher.Position.Location,
                FileName = e.FileName,
                MediaType = WayPointMediaType.Video
            };

            using (MemoryStream ms = new MemoryStream())
            {
                // Encodes the capture's thumbnail as a JPEG at the app's thumbnail size, with
                // orientation 0 and quality 80, and stores the bytes on the waypoint.
                e.Thumbnail.SaveJpeg(ms, App.ThumbnailWidth, App.ThumbnailHeight, 0, 80);
                wayPoint.Thumbnail = ms.ToArray();
            }

            this.AddWayPoint(wayPoint);
        }

        void cam_PhotoCaptured(object sender, MyJourney.Camera.PhotoCapturedEventArgs e)
        {
            // The waypoint is built inside a dispatcher callback, so the GPS read, the thumbnail
            // copy and AddWayPoint all run on the page's dispatcher.
            this.Dispatcher.BeginInvoke(() =>
                {
                    WayPoint wayPoint = new WayPoint()
                            {
                                TimeStamp = DateTime.Now,
                                Location = (Application.Current as App).JourneysManager.GPSWatcher.Position.Location,
                                FileName = e.Picture.Name,
                                MediaType = WayPointMediaType.Image
                            };

                    // save the thumbnail into isolatestorage
                    using (Stream thumbstream = e.Picture.GetThumbnail())
                    {
                        byte[] bytes = new byte[thumbstream.Length];
                        // Read may return fewer bytes than asked for, so the loop keeps reading
                        // into the remaining space until the buffer is full or Read returns 0 at
                        // end of stream.
                        for (int read = 0, n = 1; read < bytes.Length && n > 0; read += n)
                            n = thumbstream.Read(bytes, read, bytes.Length - read);

                        wayPoint.Thumbnail = bytes;
                    }

                    // The picture is disposed only after its thumbnail stream has been fully
                    // copied and closed.
                    e.Picture.Dispose();

                    this.AddWayPoint(wayPoint);
                });
        }

        private void photo_Click(object sender, EventArgs e)
        {
            cam.CaptureType = CaptureType.Photo;
        }

        private void video_Click(object sender, EventArgs e)
        {
            cam.CaptureType = CaptureType.Video;
        }

        /// <summary>
        /// Both capture handlers end here, so photo and video waypoints reach the journeys manager
        /// the same way.
        /// </summary>
        private void AddWayPoint(WayPoint wp)
        {
            (Application.Current as App).JourneysManager.AddWaypoint(wp);
        }
    }
}
