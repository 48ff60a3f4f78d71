/*
 * Builds tile image addresses for an OpenStreetMap tile server, and declares an empty exception
 * type with no members of its own.
 */
using System;

namespace MyJourney.App
{
    public class OpenStreetTileSource : NamedTileSource
    {
        public OpenStreetTileSource()
            : base("http://a.tile.openstreetmap.org/{0}/{1}/{2}.png")
        {
            Name = "Open Street Map (Default)";
        }

        public override Uri GetUri(int x, int y, int zoomLevel)
        {
            // Fills the placeholders in zoom, x, y order; for example zoom 3, x 4, y 2 gives
            // ".../3/4/2.png".
            return new Uri(string.Format(UriFormat, zoomLevel, x, y));
        }

        protected override void OnTileModeChanged(TileSourceMode oldMode, TileSourceMode newMode)
        {
        }
    }

    internal class QuitException : System.Exception
    {
        public QuitException(): base()
        {
            
        }
    }
}
