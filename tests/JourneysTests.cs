/*
 * Exercises AppJourneysManager end to end on a fresh phone built by Phone: importing camera-roll
 * photos as waypoints, recording a track from fixes reported to its GPS watcher, attaching a
 * waypoint to the running journey, and deleting waypoints and journeys. Each test starts from
 * NewPhone or StartAndLoad, so it gets its own database file and camera roll. Each test then
 * checks both the manager's in-memory collections and what its Storage holds.
 */
using System;
using System.Collections.ObjectModel;
using System.Device.Location;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using MyJourney.App.Database;
using Xunit;

namespace MyJourney.App.Tests
{
    public class JourneysTests
    {
        [Fact]
        public void LoadImportsTheCameraRollOnceAndDropsTheWaypointsOfPhotosGone()
        {
            App app = Phone.NewPhone();
            // The three photos are dated a day apart, so each one's file time differs.
            DateTime taken = new DateTime(2012, 5, 1, 10, 30, 0);
            string shanghai = Phone.TakePhoto("shanghai.jpg", taken, 31.2304, 121.4737);
            Phone.TakePhoto("santiago.jpg", taken.AddDays(1), -33.45, -70.66);
            // Without coordinates the photo carries no GPS block; the test expects such a waypoint
            // at (0, 0).
            Phone.TakePhoto("nogps.jpg", taken.AddDays(2));

            var progress = Phone.Load(app.JourneysManager);

            Assert.True(app.JourneysManager.IsLoaded);
            // One progress event per imported photo, counting up, each reporting the total of
            // three photos.
            Assert.Equal(new[] { 1, 2, 3 }, progress.Select(p => p.Processed));
            Assert.All(progress, p => Assert.Equal(3, p.PhotosCount));
            var waypoints = ((ObservableCollection<IGeoPositional>)app.JourneysManager.Waypoints).Cast<WayPoint>().ToList();
            // The test fixes this order for the manager's waypoint collection.
            Assert.Equal(new[] { "nogps.jpg", "santiago.jpg", "shanghai.jpg" }, waypoints.Select(wp => wp.FileName));
            Assert.All(waypoints, wp => Assert.Equal(WayPointMediaType.Image, wp.MediaType));
            Assert.Equal(new GeoCoordinate(0, 0), waypoints[0].Location);
            // Six digits of precision match the photo's degrees, which TakePhoto stores in
            // millionths.
            Assert.Equal(-33.45, waypoints[1].Latitude, 6);
            Assert.Equal(-70.66, waypoints[1].Longitude, 6);
            Assert.Equal(31.2304, waypoints[2].Latitude, 6);
            Assert.Equal(121.4737, waypoints[2].Longitude, 6);
            Assert.Equal(taken, waypoints[2].TimeStamp);
            // The thumbnail is expected to be the whole file's bytes, not a scaled image.
            Assert.Equal(File.ReadAllBytes(shanghai), waypoints[2].Thumbnail);

            File.Delete(shanghai);
            // A new App without NewPhone keeps the same connection string and camera roll, so this
            // acts as a restart of the same phone.
            AppJourneysManager restarted = new App().JourneysManager;
            progress = Phone.Load(restarted);

            // No progress events means nothing was imported again on the second load.
            Assert.Empty(progress);
            // Storage order is not part of the check, so names are sorted before comparing.
            Assert.Equal(new[] { "nogps.jpg", "santiago.jpg" }, restarted.Storage.WayPoints.Select(wp => wp.FileName).OrderBy(n => n));
        }

        [Fact]
        public void TrackingRecordsATrackPointPerFixUntilItEnds()
        {
            AppJourneysManager manager = Phone.StartAndLoad();
            int started = 0, ended = 0;
            manager.TrackStarted += (s, e) => started++;
            manager.TrackEnded += (s, e) => ended++;
            // A fix is reported before tracking starts; the third argument is altitude, which
            // GeoCoordinate equality ignores.
            manager.GPSWatcher.ReportPosition(new GeoCoordinate(31.20, 121.40, 4));

            // StartTracking records the current fix at once, so the journey already holds one
            // point.
            Journey journey = manager.StartTracking();

            Assert.Equal(1, started);
            Assert.True(manager.IsTracking);
            Assert.Equal(JourneysManagmentMode.Trackings, manager.ManagmentMode);
            Assert.Same(journey, manager.CurrentJourney);
            Assert.Contains(journey, manager.Journeys);
            TrackPoint first = journey.Points.Single();
            Assert.Equal(new GeoCoordinate(31.20, 121.40), new GeoCoordinate(first.Latitude, first.Longitude));

            manager.GPSWatcher.ReportPosition(new GeoCoordinate(31.25, 121.45));
            manager.GPSWatcher.ReportPosition(new GeoCoordinate(31.30, 121.35));
            manager.EndTracking();
            // Reported after EndTracking, so it must not add a fourth point.
            manager.GPSWatcher.ReportPosition(new GeoCoordinate(32, 122));

            Assert.Equal(1, ended);
            Assert.False(manager.IsTracking);
            // Points are numbered from zero in the order their fixes arrived.
            Assert.Equal(new[] { 0, 1, 2 }, journey.Points.Select(p => p.Number));
            Assert.Equal(journey.Points, manager.Storage.TrackPoints.Where(p => p.JourneyID == journey.ID).OrderBy(p => p.Number));
            Assert.Same(journey, manager.Storage.Journeys.Single());
            var bound = journey.Bound;
            // From the three fixes: north is the largest latitude 31.30, south the smallest 31.20,
            // west the smallest longitude 121.35, east the largest 121.45.
            Assert.Equal(new[] { 31.30, 121.35, 31.20, 121.45 }, new[] { bound.North, bound.West, bound.South, bound.East });
        }

        [Fact]
        public void AWaypointTakenWhileTrackingJoinsTheJourneyAndLeavesWithItsVideo()
        {
            AppJourneysManager manager = Phone.StartAndLoad();
            manager.GPSWatcher.ReportPosition(new GeoCoordinate(31.20, 121.40));
            Journey journey = manager.StartTracking();
            // A unique name keeps this file apart from anything else in isolated storage.
            string video = Guid.NewGuid().ToString("N") + ".mp4";
            // Creates an empty media file so the test can check that deleting the waypoint removes
            // it.
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (store.CreateFile(video))
            {
            }
            WayPoint wp = new WayPoint
            {
                Location = manager.GPSWatcher.Position.Location,
                FileName = video,
                MediaType = WayPointMediaType.Video,
                TimeStamp = DateTime.Now
            };

            manager.AddWaypoint(wp);

            Assert.Equal(journey.ID, wp.JourneyID);
            // While tracking, the manager's waypoint collection is the current journey's own
            // collection.
            Assert.Same(journey.WayPoints, manager.Waypoints);
            Assert.Contains(wp, journey.WayPoints);
            Assert.Contains(wp, manager.Storage.WayPoints);
            // Storage refuses to delete a waypoint through a journey it does not belong to.
            Assert.Throws<ArgumentException>(() => manager.Storage.DeleteWaypoint(wp, new Journey()));

            manager.DeleteWaypoint(wp);

            Assert.DoesNotContain(wp, journey.WayPoints);
            Assert.DoesNotContain(wp, manager.Storage.WayPoints);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                Assert.False(store.FileExists(video));
            }
        }

        [Fact]
        public void DeletingAJourneyDropsItsTrackAndKeepsItsWaypoints()
        {
            AppJourneysManager manager = Phone.StartAndLoad();
            manager.GPSWatcher.ReportPosition(new GeoCoordinate(31.20, 121.40));
            Journey journey = manager.StartTracking();
            // A second fix, so the journey has track points besides the first when it is deleted.
            manager.GPSWatcher.ReportPosition(new GeoCoordinate(31.25, 121.45));
            WayPoint wp = new WayPoint { Location = new GeoCoordinate(31.25, 121.45), FileName = "photo.jpg" };
            manager.AddWaypoint(wp);
            manager.EndTracking();

            manager.DeleteJourney(journey);

            Assert.Null(manager.CurrentJourney);
            Assert.DoesNotContain(journey, manager.Journeys);
            Assert.Empty(manager.Storage.Journeys);
            Assert.Empty(manager.Storage.TrackPoints);
            Assert.Same(wp, manager.Storage.WayPoints.Single());
            // The kept waypoint is detached from the deleted journey rather than removed.
            Assert.Equal(Guid.Empty, wp.JourneyID);
        }
    }
}
