// Stand-in for XNA's media library on the phone (Microsoft.Xna.Framework.Media) and for ExifLib.
// The camera roll is a folder: the one that the environment variable MYJOURNEY_CAMERA_ROLL names, by default
// MyJourney.CameraRoll in the temporary folder. Its pictures are its JPEG files. ExifLib hands on to the
// served package MetadataExtractor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Picture : IDisposable
    {
        readonly string _path;

        internal Picture(string path)
        {
            _path = path;
        }

        public string Name { get { return Path.GetFileName(_path); } }

        public DateTime Date { get { return File.GetLastWriteTime(_path); } }

        public Stream GetImage()
        {
            return new MemoryStream(File.ReadAllBytes(_path));
        }

        /// <summary>The phone hands a smaller copy; here it is the picture itself.</summary>
        public Stream GetThumbnail()
        {
            return GetImage();
        }

        public void Dispose()
        {
        }
    }

    public sealed class PictureCollection : IEnumerable<Picture>, IDisposable
    {
        readonly List<Picture> _pictures;

        internal PictureCollection(IEnumerable<Picture> pictures)
        {
            _pictures = pictures.ToList();
        }

        public IEnumerator<Picture> GetEnumerator()
        {
            return _pictures.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public sealed class MediaLibrary : IDisposable
    {
        static string CameraRoll
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("MYJOURNEY_CAMERA_ROLL");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "MyJourney.CameraRoll");
                return System.IO.Directory.CreateDirectory(folder).FullName;
            }
        }

        public PictureCollection Pictures
        {
            get
            {
                return new PictureCollection(from path in System.IO.Directory.GetFiles(CameraRoll)
                                             let extension = Path.GetExtension(path).ToLowerInvariant()
                                             where extension == ".jpg" || extension == ".jpeg"
                                             orderby path
                                             select new Picture(path));
            }
        }

        public Picture SavePictureToCameraRoll(string name, Stream source)
        {
            string path = Path.Combine(CameraRoll, name);
            using (FileStream file = File.Create(path))
            {
                source.CopyTo(file);
            }
            return new Picture(path);
        }

        public void Dispose()
        {
        }
    }
}

namespace ExifLib
{
    public class JpegInfo
    {
        internal GeoLocation Location;
    }

    public static class ExifReader
    {
        public static JpegInfo ReadJpeg(Stream stream, string fileName)
        {
            GpsDirectory gps = JpegMetadataReader.ReadMetadata(stream).OfType<GpsDirectory>().FirstOrDefault();
            return new JpegInfo { Location = gps == null ? null : gps.GetGeoLocation() };
        }

        /// <summary>Degrees, negative in the south (the sign taken from the N/S reference); 0 without GPS.</summary>
        public static double DecodeLatitude(JpegInfo info)
        {
            return info.Location == null ? 0 : info.Location.Latitude;
        }

        /// <summary>Degrees, negative in the west (the sign taken from the E/W reference); 0 without GPS.</summary>
        public static double DecodeLongitude(JpegInfo info)
        {
            return info.Location == null ? 0 : info.Location.Longitude;
        }
    }
}
