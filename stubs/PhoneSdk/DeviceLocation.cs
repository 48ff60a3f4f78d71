// Stand-in for System.Device.Location, the phone's GPS. There is no receiver here: ReportPosition is the
// stand-in's own call that reports a fix (status Ready, then the position), as the emulator's location tool does.
using System;

namespace System.Device.Location
{
    public enum GeoPositionAccuracy
    {
        Default,
        High
    }

    public enum GeoPositionStatus
    {
        Ready,
        Initializing,
        NoData,
        Disabled
    }

    public class GeoCoordinate : IEquatable<GeoCoordinate>
    {
        public static readonly GeoCoordinate Unknown = new GeoCoordinate(double.NaN, double.NaN);

        public GeoCoordinate(double latitude, double longitude) : this(latitude, longitude, double.NaN)
        {
        }

        public GeoCoordinate(double latitude, double longitude, double altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
            Course = double.NaN;
            HorizontalAccuracy = double.NaN;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public double Course { get; set; }
        public double HorizontalAccuracy { get; set; }

        public bool IsUnknown { get { return Equals(Unknown); } }

        public bool Equals(GeoCoordinate other)
        {
            return !ReferenceEquals(other, null) && Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GeoCoordinate);
        }

        public override int GetHashCode()
        {
            return Latitude.GetHashCode() ^ Longitude.GetHashCode();
        }

        public static bool operator ==(GeoCoordinate left, GeoCoordinate right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(GeoCoordinate left, GeoCoordinate right)
        {
            return !(left == right);
        }
    }

    public class GeoPosition<T>
    {
        /// <summary>
        /// The timestamp is dropped, and this stub has no Timestamp property, unlike the library's
        /// GeoPosition, which keeps it.
        /// </summary>
        public GeoPosition(DateTimeOffset timestamp, T position)
        {
            Location = position;
        }

        public T Location { get; private set; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPositionChangedEventArgs(GeoPosition<T> position)
        {
            Position = position;
        }

        public GeoPosition<T> Position { get; private set; }
    }

    public class GeoPositionStatusChangedEventArgs : EventArgs
    {
        public GeoPositionStatusChangedEventArgs(GeoPositionStatus status)
        {
            Status = status;
        }

        public GeoPositionStatus Status { get; private set; }
    }

    public class GeoCoordinateWatcher
    {
        public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy)
        {
            Status = GeoPositionStatus.Disabled;
            Position = new GeoPosition<GeoCoordinate>(DateTimeOffset.MinValue, GeoCoordinate.Unknown);
        }

        /// <summary>
        /// Kept but never read: each ReportPosition raises PositionChanged, while the library
        /// raises it only after the position has moved farther than this threshold.
        /// </summary>
        public double MovementThreshold { get; set; }
        public GeoPositionStatus Status { get; private set; }
        public GeoPosition<GeoCoordinate> Position { get; private set; }

        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;
        public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;

        public bool TryStart(bool suppressPermissionPrompt, TimeSpan timeout)
        {
            if (Status == GeoPositionStatus.Disabled)
                SetStatus(GeoPositionStatus.Initializing);
            return true;
        }

        public void Stop()
        {
            SetStatus(GeoPositionStatus.Disabled);
        }

        /// <summary>The stand-in's own call: a fix arrives, as from the emulator's location tool.</summary>
        public void ReportPosition(GeoCoordinate location)
        {
            SetStatus(GeoPositionStatus.Ready);
            Position = new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, location);
            if (PositionChanged != null)
                PositionChanged(this, new GeoPositionChangedEventArgs<GeoCoordinate>(Position));
        }

        void SetStatus(GeoPositionStatus status)
        {
            if (Status != status)
            {
                Status = status;
                if (StatusChanged != null)
                    StatusChanged(this, new GeoPositionStatusChangedEventArgs(status));
            }
        }
    }
}
