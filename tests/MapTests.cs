/*
 * Checks the map pieces one by one: the address each tile source builds for a tile, clustering and
 * selection in ClusterMapItemsSelector placed on a Map, WaypointPanel taking popup handlers before
 * its template exists, and Locator following a watcher's fix and course. WayPoint objects serve
 * only as positional items here; nothing is loaded from the database.
 */
using System;
using System.Collections.ObjectModel;
using System.Device.Location;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Phone.Controls.Maps;
using MyJourney.App.Database;
using Xunit;

namespace MyJourney.App.Tests
{
    public class MapTests
    {
        [Fact]
        public void EachTileSourceGivesTheAddressOfATileInItsMode()
        {
            var google = new GoogleMapTileSource();

            // All three addresses ask for tile x 3, y 5 at zoom 4. The Bing key interleaves bits
            // per level, digit = x bit + 2 × y bit: x 0011 and y 0101 give 0, 2, 1, 3, hence
            // r0213.
            Assert.Equal("http://a.tile.openstreetmap.org/4/3/5.png", new OpenStreetTileSource().GetUri(3, 5, 4).ToString());
            Assert.Equal("http://r2.tiles.ditu.live.com/tiles/r0213.png?g=4", new BingMapCN().GetUri(3, 5, 4).ToString());
            Assert.Equal("http://mt0.google.com/vt/lyrs=m&z=4&x=3&y=5", google.GetUri(3, 5, 4).ToString());
            // Switching to satellite changes only the lyrs value from m to s.
            google.TileMode = TileSourceMode.Satellite;
            Assert.Equal("http://mt0.google.com/vt/lyrs=s&z=4&x=3&y=5", google.GetUri(3, 5, 4).ToString());
        }

        [Fact]
        public void NearWaypointsClusterAndRemovingTheSelectedOneClearsTheSelection()
        {
            // The layer's render worker runs as long as the app: xunit's context would wait for it to end.
            SynchronizationContext.SetSynchronizationContext(null);
            // A fixed size, centre and zoom fix the pixel distances that decide which waypoints
            // cluster.
            var map = new Map { Width = 480, Height = 800, Center = new GeoCoordinate(31.2, 121.4), ZoomLevel = 12 };
            var layer = new ClusterMapItemsSelector();
            map.Children.Add(layer);
            var near = new WayPoint { Location = new GeoCoordinate(31.2, 121.4) };
            // About 0.0001 degrees from near, so the two should share one cluster, while far is
            // about 0.05 degrees off.
            var nearToo = new WayPoint { Location = new GeoCoordinate(31.2001, 121.4001) };
            var far = new WayPoint { Location = new GeoCoordinate(31.25, 121.45) };
            var waypoints = new ObservableCollection<IGeoPositional> { near, nearToo, far };

            layer.PositionalItems = waypoints;

            var clock = Stopwatch.StartNew();
            // Rendering runs on the layer's worker, so the test polls for up to ten seconds until
            // one cluster plus far have appeared.
            while (layer.Items.Count < 2 && clock.Elapsed < TimeSpan.FromSeconds(10))
                Thread.Sleep(10);
            Assert.Equal(new IGeoPositional[] { near, nearToo }, layer.Items.OfType<GeoCluster>().Single().ClusteredItems);
            Assert.Contains(far, layer.Items);

            layer.SelectedValue = far;
            // Removing the selected item from the source collection must clear the selection.
            waypoints.Remove(far);

            Assert.Null(layer.SelectedValue);
        }

        [Fact]
        public void TheWaypointPanelTakesPopupHandlersBeforeItsTemplateIsApplied()
        {
            var panel = new WaypointPanel();
            EventHandler handler = (s, e) => { };

            // Record.Exception returns null when the subscription does not throw.
            Assert.Null(Record.Exception(() => { panel.PopupOpend += handler; panel.PopupClosed += handler; }));
        }

        [Fact]
        public void TheLocatorFollowsTheGPSFixAndItsCourse()
        {
            var gps = new GeoCoordinateWatcher(GeoPositionAccuracy.High);
            var locator = new Locator { GPSWatcher = gps };

            gps.ReportPosition(new GeoCoordinate(31.2, 121.4) { Course = 90 });

            // The fix becomes the locator's map position and its course becomes the heading.
            Assert.Equal(new GeoCoordinate(31.2, 121.4), locator.GetValue(MapLayer.PositionProperty));
            Assert.Equal(90, locator.Heading);
        }
    }
}
