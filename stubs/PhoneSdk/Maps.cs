// Stand-in for the Bing Maps Silverlight Control for Windows Phone (Microsoft.Phone.Controls.Maps).
// It draws nothing; it keeps its view (Center, ZoomLevel, Mode), projects locations to its viewport by the
// Web Mercator projection of its size, bounds locations, and fills the quadkey of a tile address.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Device.Location;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls.Maps.Core;

namespace Microsoft.Phone.Controls.Maps.Core
{
    public class MapMode
    {
    }

    public class MercatorMode : MapMode
    {
    }
}

namespace Microsoft.Phone.Controls.Maps
{
    public class RoadMode : MercatorMode
    {
    }

    public class AerialMode : MercatorMode
    {
        /// <summary>
        /// The labels argument is ignored, while the library's aerial mode shows labels when it is
        /// true.
        /// </summary>
        public AerialMode(bool labels)
        {
        }
    }

    public class MapEventArgs : EventArgs
    {
    }

    public class LocationRect
    {
        public LocationRect(double north, double west, double south, double east)
        {
            North = north;
            West = west;
            South = south;
            East = east;
        }

        public double North { get; private set; }
        public double West { get; private set; }
        public double South { get; private set; }
        public double East { get; private set; }

        public static LocationRect CreateLocationRect(IEnumerable<GeoCoordinate> locations)
        {
            var all = locations.ToList();
            return new LocationRect(all.Max(l => l.Latitude), all.Min(l => l.Longitude),
                all.Min(l => l.Latitude), all.Max(l => l.Longitude));
        }
    }

    public class Map : Control
    {
        const double TileSize = 256;
        readonly MapChildren _children;

        public Map()
        {
            _children = new MapChildren(this);
            Center = new GeoCoordinate(0, 0);
            ZoomLevel = 1;
            Mode = new RoadMode();
        }

        public GeoCoordinate Center { get; set; }
        public double ZoomLevel { get; set; }
        public MapMode Mode { get; set; }
        public Collection<UIElement> Children { get { return _children; } }

        /// <summary>
        /// Raised only by SetView. Setting Center or ZoomLevel directly raises nothing here, while
        /// the control raises it once the view settles.
        /// </summary>
        public event EventHandler<MapEventArgs> ViewChangeEnd;

        /// <summary>Centres the view on the rectangle, at the highest zoom level that shows all of it.</summary>
        public void SetView(LocationRect boundingRectangle)
        {
            Point nw = Project(new GeoCoordinate(boundingRectangle.North, boundingRectangle.West), TileSize);
            Point se = Project(new GeoCoordinate(boundingRectangle.South, boundingRectangle.East), TileSize);
            Center = new GeoCoordinate((boundingRectangle.North + boundingRectangle.South) / 2,
                (boundingRectangle.West + boundingRectangle.East) / 2);
            double zoom = Math.Min(Math.Log(ActualWidth / (se.X - nw.X), 2), Math.Log(ActualHeight / (se.Y - nw.Y), 2));
            ZoomLevel = Math.Max(1, Math.Min(21, Math.Floor(zoom)));
            if (ViewChangeEnd != null)
                ViewChangeEnd(this, new MapEventArgs());
        }

        public Point LocationToViewportPoint(GeoCoordinate location)
        {
            double scale = TileSize * Math.Pow(2, ZoomLevel);
            Point point = Project(location, scale);
            Point center = Project(Center, scale);
            return new Point(point.X - center.X + ActualWidth / 2, point.Y - center.Y + ActualHeight / 2);
        }

        static Point Project(GeoCoordinate location, double scale)
        {
            double sinLatitude = Math.Sin(location.Latitude * Math.PI / 180);
            double y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);
            return new Point((location.Longitude + 180) / 360 * scale, y * scale);
        }

        class MapChildren : Collection<UIElement>
        {
            readonly Map _map;

            public MapChildren(Map map)
            {
                _map = map;
            }

            protected override void InsertItem(int index, UIElement item)
            {
                base.InsertItem(index, item);
                ((FrameworkElement)item).Parent = _map;
            }
        }
    }

    public class MapItemsControl : ItemsControl
    {
        /// <summary>The Map that holds this control.</summary>
        public Map ParentMap
        {
            get
            {
                DependencyObject parent = Parent;
                while (parent is FrameworkElement && !(parent is Map))
                    parent = ((FrameworkElement)parent).Parent;
                return parent as Map;
            }
        }
    }

    /// <summary>
    /// Stores the Position of its children but places none of them, unlike the control, which lays
    /// each child out at its location.
    /// </summary>
    public class MapLayer : Panel
    {
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.RegisterAttached("Position", typeof(GeoCoordinate), typeof(MapLayer), new PropertyMetadata(null));

        public static void SetPosition(DependencyObject element, GeoCoordinate position)
        {
            element.SetValue(PositionProperty, position);
        }
    }

    public class TileSource
    {
        public TileSource(string uriFormat)
        {
            UriFormat = uriFormat;
        }

        public string UriFormat { get; set; }

        /// <summary>The tile's address: UriFormat with its {quadkey} filled.</summary>
        public virtual Uri GetUri(int x, int y, int zoomLevel)
        {
            var quadkey = new System.Text.StringBuilder();
            for (int i = zoomLevel; i > 0; i--)
            {
                int mask = 1 << (i - 1);
                quadkey.Append((char)('0' + ((x & mask) != 0 ? 1 : 0) + ((y & mask) != 0 ? 2 : 0)));
            }
            return new Uri(UriFormat.Replace("{quadkey}", quadkey.ToString()));
        }
    }

    public class MapTileLayer : Panel
    {
        readonly Collection<TileSource> _tileSources = new Collection<TileSource>();

        public Collection<TileSource> TileSources { get { return _tileSources; } }
    }

    public class Pushpin : ContentControl
    {
        public static readonly DependencyProperty LocationDependencyProperty =
            DependencyProperty.Register("Location", typeof(GeoCoordinate), typeof(Pushpin), new PropertyMetadata(null));
    }
}
