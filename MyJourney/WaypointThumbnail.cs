/*
 * Shows a waypoint's stored thumbnail bytes as an image inside the control's template. A change of
 * the Waypoint property and the Loaded event both lead to OnWaypointChanged. That method draws
 * only once the template has supplied its Image part, so the Loaded path covers a Waypoint that
 * was set before the template was applied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO;

using MyJourney.App.Database;

namespace MyJourney.App
{
    public class WaypointThumbnail : Control
    {
        public static readonly DependencyProperty WaypointProperty =
            DependencyProperty.Register("Waypoint", typeof(MyJourney.App.Database.WayPoint), typeof(WaypointThumbnail),
            new PropertyMetadata(null, new PropertyChangedCallback(OnWaypointPropertyChanged)));
        public MyJourney.App.Database.WayPoint Waypoint
        {
            get { return (MyJourney.App.Database.WayPoint)GetValue(WaypointProperty); }
            set { SetValue(WaypointProperty, value); }
        }
        /// <summary>
        /// Static callback required by the dependency property registration; it forwards the new
        /// value to the instance that changed.
        /// </summary>
        private static void OnWaypointPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as WaypointThumbnail).OnWaypointChanged(args.NewValue as MyJourney.App.Database.WayPoint);
        }

        Image _thumbnail;
        bool _isTemplateApplied;

        public WaypointThumbnail()
        {
            this.DefaultStyleKey = typeof(WaypointThumbnail);
            this.Loaded += WaypointThumbnail_Loaded;
        }

        void WaypointThumbnail_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.Waypoint != null)
            {
                OnWaypointChanged(this.Waypoint);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Looks up the template part named thumbnail as an Image; setting the flag afterwards
            // lets later waypoint changes render.
            _thumbnail = GetTemplateChild("thumbnail") as Image;
            _isTemplateApplied = true;
        }


        private void OnWaypointChanged(MyJourney.App.Database.WayPoint wp)
        {
            // Changes that arrive before OnApplyTemplate, or a null waypoint, are ignored, leaving
            // the current image in place.
            if (_isTemplateApplied && wp != null)
            {
                // BitmapImage.SetSource reads the Thumbnail bytes as encoded image data, and the
                // decoded bitmap becomes the template Image's source.
                var stream = new MemoryStream(wp.Thumbnail);
                var bi = new BitmapImage();
                bi.SetSource(stream);
                _thumbnail.Source = bi;
            }
        }
    }
}
