/*
 * Shows one waypoint's media and saves edits to its description. Setting the WayPoint dependency
 * property posts work to the UI dispatcher. That work hides both viewers and releases any open
 * video stream. An image waypoint is then loaded by file name from the phone's picture library,
 * and a video waypoint is opened from isolated storage together with its stored thumbnail. Every
 * text change in the description box submits the shared JourneyContext.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using Microsoft.Phone.Controls;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Device.Location;
using Microsoft.Phone.Controls.Maps;
using MyJourney.App.Database;
using Microsoft.Phone.Tasks;


using System.IO.IsolatedStorage;
using System.IO;
using Microsoft.Xna.Framework.Media;
using ExifLib;
using Microsoft.Phone.Shell;


namespace MyJourney.App
{
    public partial class WaypointViewer : UserControl
    {
        /// <summary>
        /// Registered as a dependency property so it can be bound, and OnWayPointPropertyChanged
        /// runs on every value change.
        /// </summary>
        public static readonly DependencyProperty WayPointProperty =
            DependencyProperty.Register("WayPoint", typeof(WayPoint), typeof(WaypointViewer),
                                        new PropertyMetadata(null,
                                            new PropertyChangedCallback(OnWayPointPropertyChanged)));

        public WaypointViewer()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(WaypointViewer_Loaded);
        }

        public WayPoint WayPoint
        {
            get { return (WayPoint)GetValue(WayPointProperty); }
            set { SetValue(WayPointProperty, value); }
        }
        private static void OnWayPointPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((WaypointViewer)sender).OnWayPointChanged(args.OldValue as WayPoint, args.NewValue as WayPoint);
        }
        private void OnWayPointChanged(WayPoint oldWp, WayPoint newWp)
        {
            // The update is queued on the dispatcher, so it runs after the setter has returned.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                photoViewer.Visibility = System.Windows.Visibility.Collapsed;
                videoViewer.Visibility = System.Windows.Visibility.Collapsed;
                // Frees the stream handed over by the previous video waypoint before another one
                // is opened.
                videoViewer.ReleaseStream();
                if (newWp != null)

                    switch (newWp.MediaType)
                    {
                        case WayPointMediaType.Image:
                            photoViewer.Visibility = System.Windows.Visibility.Visible;
                            MediaLibrary mediaLibrary = new MediaLibrary();
                            // Pictures are matched by name only, and the first one with that name
                            // is shown.
                            Picture pic = mediaLibrary.Pictures.FirstOrDefault(p => p.Name == newWp.FileName);
                            if (pic != null)
                            {
                                BitmapImage bitmap = new BitmapImage();
                                using (Stream image = pic.GetImage())
                                    bitmap.SetSource(image);
                                photoViewer.Source = bitmap;
                                pic.Dispose();

                            }
                            mediaLibrary.Dispose();
                            break;

                        case WayPointMediaType.Video:
                            videoViewer.Visibility = System.Windows.Visibility.Visible;
                            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                            {
                                // The stream is handed to videoViewer and not disposed here. It is
                                // released by the ReleaseStream call on the next waypoint change.
                                IsolatedStorageFileStream stream = storage.OpenFile(newWp.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                                MemoryStream ms = new MemoryStream(newWp.Thumbnail);
                                videoViewer.SetSource(stream, ms);
                                // The thumbnail stream is disposed right after SetSource, so
                                // videoViewer must read it during that call.
                                ms.Dispose();
                            }
                            break;
                    }
            } );
        }

        private void WaypointViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, and removing the handler before adding it keeps a
            // single subscription.
            _descTxtBox.TextChanged -= new TextChangedEventHandler(_descTxtBox_TextChanged);
            _descTxtBox.TextChanged += new TextChangedEventHandler(_descTxtBox_TextChanged);
        }

        /// <summary>
        /// Every text change submits all pending changes in the manager's shared JourneyContext,
        /// not just the ones for this waypoint.
        /// </summary>
        private void _descTxtBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((App)Application.Current).JourneysManager.Storage.SubmitChanges();
        }

    }
}
