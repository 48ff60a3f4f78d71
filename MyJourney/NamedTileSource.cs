/*
 * Defines map tile sources that carry a display name and a road or satellite mode. Setting
 * TileMode to a different value stores it first and then calls OnTileModeChanged with the old and
 * new modes; setting the same value does nothing. The Bing entry passes an empty URI format. The
 * Google source swaps its format when the mode changes and fills zoom, x and y into that format
 * for each tile.
 */
using System;
using Microsoft.Phone.Controls.Maps;

namespace MyJourney.App
{
    /// <summary>
    /// 有名称的地图图块来源，可切换道路与卫星模式
    /// </summary>
    public class NamedTileSource : TileSource
    {
        private TileSourceMode _tileMode = TileSourceMode.Road;

        public NamedTileSource(string uriFormat)
            : base(uriFormat)
        {
        }

        public string Name { get; set; }

        public TileSourceMode TileMode
        {
            get { return _tileMode; }
            set
            {
                if (_tileMode != value)
                {
                    TileSourceMode oldMode = _tileMode;
                    _tileMode = value;
                    OnTileModeChanged(oldMode, value);
                }
            }
        }

        protected virtual void OnTileModeChanged(TileSourceMode oldMode, TileSourceMode newMode)
        {
        }
    }

    /// <summary>
    /// Bing 地图控件自带的道路与卫星模式，不加入图块层
    /// </summary>
    public class DefaultBingMapTileSource : NamedTileSource
    {
        public DefaultBingMapTileSource()
            : base("")
        {
            Name = "Bing Map";
        }
    }

    public class GoogleMapTileSource : NamedTileSource
    {
        private const string RoadUriFormat = "http://mt0.google.com/vt/lyrs=m&z={0}&x={1}&y={2}";
        private const string SatelliteUriFormat = "http://mt0.google.com/vt/lyrs=s&z={0}&x={1}&y={2}";

        public GoogleMapTileSource()
            : base(RoadUriFormat)
        {
            Name = "Google Map";
        }

        public override Uri GetUri(int x, int y, int zoomLevel)
        {
            // The format takes {0} as zoom, {1} as x and {2} as y, so the tile at x 3, y 5 and
            // zoom level 4 ends in z=4&x=3&y=5.
            return new Uri(string.Format(UriFormat, zoomLevel, x, y));
        }

        protected override void OnTileModeChanged(TileSourceMode oldMode, TileSourceMode newMode)
        {
            UriFormat = (newMode == TileSourceMode.Satellite) ? SatelliteUriFormat : RoadUriFormat;
        }
    }
}
