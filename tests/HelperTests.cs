/*
 * Checks helper code around the app. Every localized string the code reads must be non-blank. Each
 * value converter must map its inputs to the expected visibility, text or icon. Utility must
 * round-trip an object through XML both in memory and through a file that the test then deletes
 * from the application's isolated store.
 */
using System;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Media;
using Microsoft.Devices;
using MyJourney.App.Content;
using MyJourney.App.Database;
using MyJourney.Camera;
using Xunit;

namespace MyJourney.App.Tests
{
    public class HelperTests
    {
        [Fact]
        public void EveryTextTheCodeReadsIsLocalized()
        {
            foreach (string name in new[] { "Allow", "ChangeMap", "DeleteTrack", "DeleteVideo", "FinishTracking", "LoadingMessage",
                "Location", "MyLocation", "NewTrack", "NotAllow", "PrivacyRequestHeader", "PrivacyRequestMessage", "QuestionQuitApp",
                "QuestionQuitAppAndStopTracking", "RUSure", "RodeMode", "SatelliteMode", "Shot" })
            {
                // Each name is read by reflection as a static property of Strings. A name with no
                // such property makes GetProperty return null, so the test fails with a
                // NullReferenceException rather than at the assert. The name is passed as the
                // assert's message.
                Assert.False(string.IsNullOrWhiteSpace((string)typeof(Strings).GetProperty(name).GetValue(null)), name);
            }
        }

        [Fact]
        public void EachConverterMapsItsValues()
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            // Four distinct ImageSource objects let Assert.Same tell exactly which icon each
            // converter returned.
            ImageSource one = new ImageSource(), two = new ImageSource(), three = new ImageSource(), four = new ImageSource();

            var visibility = new BoolToVisibilityConverter();
            Assert.Equal(Visibility.Visible, visibility.Convert(true, null, null, culture));
            Assert.Equal(Visibility.Collapsed, visibility.Convert(false, null, null, culture));
            Assert.Equal(true, visibility.ConvertBack(Visibility.Visible, null, null, culture));
            Assert.Equal(false, visibility.ConvertBack(Visibility.Collapsed, null, null, culture));

            var videoIcon = new MediaTypeToVideoIconVisibilityConverter();
            Assert.Equal(Visibility.Visible, videoIcon.Convert(WayPointMediaType.Video, null, null, culture));
            Assert.Equal(Visibility.Collapsed, videoIcon.Convert(WayPointMediaType.Image, null, null, culture));

            var mediaIcon = new MediaTypeToImageValueConverter { ImageIcon = one, VideoIcon = two };
            Assert.Same(one, mediaIcon.Convert(WayPointMediaType.Image, null, null, culture));
            Assert.Same(two, mediaIcon.Convert(WayPointMediaType.Video, null, null, culture));

            var mapMode = new MapModeToStringValueConverter();
            Assert.Equal(Strings.RodeMode, mapMode.Convert(TileSourceMode.Road, null, null, culture));
            Assert.Equal(Strings.SatelliteMode, mapMode.Convert(TileSourceMode.Satellite, null, null, culture));

            var captureIcon = new CaptureTypeToIconConverter { Photo = one, Video = two, Off = three };
            Assert.Same(one, captureIcon.Convert(CaptureType.Photo, null, null, culture));
            Assert.Same(two, captureIcon.Convert(CaptureType.Video, null, null, culture));
            Assert.Same(three, captureIcon.Convert(CaptureType.Off, null, null, culture));

            // One icon per FlashMode value, so all four members of the enum are covered.
            var flashIcon = new FlushModeToIconConverter { Auto = one, On = two, Off = three, RedEyeReduction = four };
            Assert.Same(one, flashIcon.Convert(FlashMode.Auto, null, null, culture));
            Assert.Same(two, flashIcon.Convert(FlashMode.On, null, null, culture));
            Assert.Same(three, flashIcon.Convert(FlashMode.Off, null, null, culture));
            Assert.Same(four, flashIcon.Convert(FlashMode.RedEyeReduction, null, null, culture));
        }

        [Fact]
        public void UtilitySavesAndLoadsXml()
        {
            var progress = new LoadingProgressChangedEventArgs { PhotosCount = 3, Processed = 2 };
            // A fresh GUID name keeps the file from clashing with one left by an earlier run.
            string fileName = Guid.NewGuid().ToString("N") + ".xml";

            // XmlSerialize and XmlDeserialize round-trip the object in memory. SaveToFile and
            // LoadFromFile go through a file under fileName, which the test deletes at the end.
            var copy = Utility.XmlDeserialize<LoadingProgressChangedEventArgs>(Utility.XmlSerialize(progress));
            Utility.SaveToFile(progress, fileName);
            var loaded = Utility.LoadFromFile<LoadingProgressChangedEventArgs>(fileName);

            // Comparing arrays checks both counts in one assertion: 3 photos and 2 processed must
            // come back from each path.
            Assert.Equal(new[] { 3, 2 }, new[] { copy.PhotosCount, copy.Processed });
            Assert.Equal(new[] { 3, 2 }, new[] { loaded.PhotosCount, loaded.Processed });
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.DeleteFile(fileName);
            }
        }
    }
}
