/*
 * Test helpers that set up a phone for each test and drive it: NewPhone points the database and
 * camera roll at fresh, uniquely named places before building the App, Load runs a manager's
 * asynchronous load and blocks until it ends, and TakePhoto writes a minimal JPEG holding only an
 * EXIF block. StartAndLoad chains the first two. CameraRoll is static, so TakePhoto writes into
 * the folder made by the latest NewPhone call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using MyJourney.App.Database;
using Xunit;

namespace MyJourney.App.Tests
{
    /// <summary>
    /// A fresh phone for a test: its own database and camera roll, then the App as the phone starts it.
    /// </summary>
    static class Phone
    {
        public static string CameraRoll;

        public static App NewPhone()
        {
            // A new database file name per call, so tests never share stored journeys or
            // waypoints.
            JourneyContext.DBConnectionString = "Data Source=isostore:/" + Guid.NewGuid().ToString("N") + ".sdf";
            CameraRoll = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "MyJourney.Tests", Guid.NewGuid().ToString("N"))).FullName;
            // Both the connection string and this variable are set before the App is constructed.
            Environment.SetEnvironmentVariable("MYJOURNEY_CAMERA_ROLL", CameraRoll);
            return new App();
        }

        /// <summary>Runs AsyncLoad to its end; returns the progress it reported.</summary>
        public static List<LoadingProgressChangedEventArgs> Load(AppJourneysManager manager)
        {
            var progress = new List<LoadingProgressChangedEventArgs>();
            var loaded = new ManualResetEventSlim();
            // Handlers are attached before AsyncLoad so no early event is missed.
            manager.LoadingProgressChanged += (s, e) => progress.Add(e);
            manager.LoadingEnd += (s, e) => loaded.Set();
            manager.AsyncLoad();
            // Fails the test rather than hanging if LoadingEnd never fires within thirty seconds.
            Assert.True(loaded.Wait(TimeSpan.FromSeconds(30)), "AsyncLoad did not end");
            return progress;
        }

        public static AppJourneysManager StartAndLoad()
        {
            AppJourneysManager manager = NewPhone().JourneysManager;
            Load(manager);
            return manager;
        }

        /// <summary>A JPEG in the camera roll, with the GPS position in its EXIF when one is given.</summary>
        public static string TakePhoto(string name, DateTime date, double? latitude = null, double? longitude = null)
        {
            // A big-endian TIFF header, with the first directory at offset 8.
            var tiff = new List<byte> { (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8 };
            // Appends value in size bytes, most significant first; for example put(0x8825, 2) adds
            // 0x88, 0x25.
            Action<long, int> put = (value, size) =>
            {
                for (int i = size - 1; i >= 0; i--)
                    tiff.Add((byte)(value >> (8 * i)));
            };
            Action<int, int, long> entry = (tag, type, value) =>
            {
                put(tag, 2);
                put(type, 2);
                // Component count by TIFF type: three rationals for degrees, minutes and seconds,
                // two bytes for a reference letter and its terminator, otherwise one.
                put(type == 5 ? 3 : type == 2 ? 2 : 1, 4);
                put(value, 4);
            };
            if (latitude.HasValue)
            {
                put(1, 2);
                // The GPS directory offset is 8 header bytes + 2 count + 12 entry + 4 next-offset
                // = 26.
                entry(0x8825, 4, 26);
                put(0, 4);
                put(4, 2);
                // Shifting by 24 puts the letter in the first byte of the four-byte value field.
                entry(1, 2, (latitude < 0 ? 'S' : 'N') << 24);
                // The latitude rationals start at 26 + 2 + 4 × 12 + 4 = 80; the longitude ones
                // come 24 bytes later, at 104.
                entry(2, 5, 80);
                entry(3, 2, (longitude < 0 ? 'W' : 'E') << 24);
                entry(4, 5, 104);
                put(0, 4);
                foreach (double degrees in new[] { Math.Abs(latitude.Value), Math.Abs(longitude.Value) })
                {
                    // Degrees are stored as millionths over 1000000, with zero minutes and
                    // seconds; 31.2304 becomes 31230400/1000000.
                    put((long)Math.Round(degrees * 1000000), 4);
                    put(1000000, 4);
                    put(0, 4); put(1, 4); put(0, 4); put(1, 4);
                }
            }
            else
            {
                // No GPS: a directory with zero entries and no next directory.
                put(0, 2);
                put(0, 4);
            }
            // The segment length counts its own two bytes and the six Exif bytes, so a GPS-free
            // photo gives 14 + 8 = 22.
            var jpeg = new List<byte> { 0xFF, 0xD8, 0xFF, 0xE1, (byte)((tiff.Count + 8) >> 8), (byte)(tiff.Count + 8) };
            jpeg.AddRange(new byte[] { (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0 });
            jpeg.AddRange(tiff);
            jpeg.AddRange(new byte[] { 0xFF, 0xD9 });
            string path = Path.Combine(CameraRoll, name);
            File.WriteAllBytes(path, jpeg.ToArray());
            // The first test expects this date back as the imported waypoint's TimeStamp.
            File.SetLastWriteTime(path, date);
            return path;
        }
    }
}
