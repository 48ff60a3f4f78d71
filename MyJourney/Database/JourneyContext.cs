/*
 * Defines the LINQ to SQL context and the Journey entity for a local database in isolated storage.
 * The attribute mapping is read once into a shared static source. The context exposes typed tables
 * for journeys, waypoints and track points, plus filtered or ordered queries over them. Journey
 * keeps its Location in step with three mapped coordinate columns. It owns two associations whose
 * attach and detach callbacks keep each child's key or back reference in line with its
 * collections. Deletions run through the context: removing a waypoint from its journey also
 * removes its video file, and deleting a journey first unlinks its waypoints and deletes its track
 * points.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Device.Location;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Microsoft.Phone.Data.Linq;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework.Media;

namespace MyJourney.App.Database
{
    // The main database 
    public class JourneyContext : DataContext
    {
        /// <summary>
        /// Points at Journeys.sdf in the application's isolated storage; the field is public and
        /// not readonly, so callers can change it before creating a context.
        /// </summary>
        public static string DBConnectionString = "Data Source=isostore:/Journeys.sdf";

        public bool IsMediaExists(string fileName)
        {
            // The predicate and count are translated to SQL, so true means at least one waypoint
            // row, in any journey, has exactly this file name.
            return WayPoints.Where(wp => wp.FileName == fileName).Count() > 0;
        }

        public IQueryable<WayPoint> ImageWaypoints
        {
            get
            {
                // Only image waypoints, newest TimeStamp first; the query stays deferred until it
                // is enumerated.
                return WayPoints.Where(wp => (int)wp.MediaType == (int)WayPointMediaType.Image)
                    .OrderByDescending(wp => wp.TimeStamp);
            }
        }

        public IQueryable<WayPoint> AllWaypoints
        {
            get
            {
                return WayPoints.Select(wp => wp);
            }
        }

        public IQueryable<Journey> AllJourneys
        {
            get
            {
                return Journeys.Select(journey => journey);
            }
        }

        public void DeleteWaypoint(WayPoint wp, Journey belongTo = null)
        {
            // The row is only marked for deletion here; nothing reaches the database until
            // SubmitChanges at the end of the method.
            this.WayPoints.DeleteOnSubmit(wp);

            #region Delete media file if necessary
            // Files are removed only when the owning journey is passed; a call without it deletes
            // the row but leaves any media file in place.
            if (belongTo != null)
            {
                // The ownership check runs before the waypoint is taken out of the journey or any
                // file is touched.
                if (wp.JourneyID != belongTo.ID)
                    throw new ArgumentException("Waypoing.JourneyID not equal to the belongTo.ID.", "wp");

                // Removing it from the EntitySet fires detach_WayPoint, which resets the
                // waypoint's JourneyID to Guid.Empty.
                belongTo.WayPoints.Remove(wp);

                switch (wp.MediaType)
                {
                    case WayPointMediaType.Image:

                        using (MediaLibrary library = new MediaLibrary())
                        {
                        }
                        break;
                    case WayPointMediaType.Video:

                        using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // Videos are kept in isolated storage under the waypoint's FileName,
                            // so the file is deleted by that name.
                            store.DeleteFile(wp.FileName);
                        }

                        break;
                    default:
                        break;
                }
            }
            #endregion

            // Submits the pending delete, together with any other changes pending in this context,
            // in one call.
            this.SubmitChanges();
        }

        public void DeleteJourney(Journey jny)
        {
            // Waypoints are unlinked by key rather than deleted, matching the NO ACTION rule on
            // their association. They stay in the WayPoints table with JourneyID set to
            // Guid.Empty.
            foreach (var wp in jny.WayPoints)
            {
                wp.JourneyID = Guid.Empty;
            }

            // Track points are deleted, along with the waypoint key changes, in a first submit.
            // The journey row is removed in a later submit, after its dependent rows are gone.
            this.TrackPoints.DeleteAllOnSubmit(jny.Points);
            this.SubmitChanges();

            this.Journeys.DeleteOnSubmit(jny);
            this.SubmitChanges();
        }

        /// <summary>
        /// Uses the shared static attribute mapping source, so the mapping from entity attributes
        /// is built once for all contexts.
        /// </summary>
        public JourneyContext(string connectionString)
            : base(connectionString, mappingSource)
        {
        }

        public JourneyContext(string connection, MappingSource mappingSource)
            : base(connection, mappingSource) { }

        // Specify a single table for the Journey.
        public Table<Journey> Journeys
        {
            get
            {
                return this.GetTable<Journey>();
            }
        }

        // Specify a single table for the WayPoints.
        public Table<WayPoint> WayPoints
        {
            get
            {
                return this.GetTable<WayPoint>();
            }
        }

        public Table<TrackPoint> TrackPoints
        {
            get
            {
                return this.GetTable<TrackPoint>();
            }
        }

        // Private variable for the AttributeMappingSource
        private static MappingSource mappingSource = new AttributeMappingSource();
    }

    // Specify the table name for Journeys.
    [Table(Name = "Journeys")]
    public class Journey : INotifyPropertyChanged, INotifyPropertyChanging, IGeoPositional
    {
        /// <summary>
        /// Not a mapped column: only Latitude, Longitude and Altitude are stored, so a Journey
        /// loaded from the database has a null Location until one is assigned.
        /// </summary>
        private GeoCoordinate _location = null;
        public GeoCoordinate Location
        {
            get { return _location; }
            set
            {
                if (_location != value)
                {
                    NotifyPropertyChanging("Location");
                    _location = value;
                    // Each column setter raises its own change notifications, so change tracking
                    // sees the coordinates as modified.
                    this.Altitude = value.Altitude;
                    this.Longitude = value.Longitude;
                    this.Latitude = value.Latitude;
                    NotifyPropertyChanged("Location");
                }
            }
        }

        public bool IsMediaExists(string fileName)
        {
            // Unlike the context's version, this checks only this journey's WayPoints set,
            // filtered in memory.
            return WayPoints.Where(wp => wp.FileName == fileName).Count() > 0;
        }

        public Microsoft.Phone.Controls.Maps.LocationRect Bound
        {
            get
            {
                // Bounding box of the track points: points at (lat 10, lon 20) and (lat 12, lon
                // 25) give north 12, west 20, south 10, east 25, passed in LocationRect's north,
                // west, south, east order. With no points the result is null.
                if (Points.Count > 0)
                {
                    double right = (from p in Points select p.Longitude).Max();
                    double left = (from p in Points select p.Longitude).Min();
                    double up = (from p in Points select p.Latitude).Max();
                    double down = (from p in Points select p.Latitude).Min();
                    return new Microsoft.Phone.Controls.Maps.LocationRect(up, left, down, right);
                }

                return null;
            }
        }

        public Journey()
        {
            // Each new journey gets its key here, on the client; rows loaded from the database
            // overwrite it through the _journeyID storage field.
            this._journeyID = Guid.NewGuid();
            // The attach and detach callbacks run whenever items enter or leave these sets,
            // keeping each child's link to this journey in step.
            this._points = new EntitySet<TrackPoint>(
                new Action<TrackPoint>(this.attach_TrackPoint),
                new Action<TrackPoint>(this.detach_TrackPoint)
                );
            this._wayPoints = new EntitySet<WayPoint>(
                new Action<WayPoint>(this.attach_WayPoint),
                new Action<WayPoint>(this.detach_WayPoint)
                );
        }

        // Define ID: private field, public property and database column.

        private Guid _journeyID;

        /// <summary>
        /// Mapped through the field, so LINQ to SQL sets the key directly without raising the
        /// property notifications.
        /// </summary>
        [Column(Storage = "_journeyID", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
        public Guid ID
        {
            get
            {
                return this._journeyID;
            }
            set
            {
                if (this._journeyID != value)
                {
                    NotifyPropertyChanging("ID");
                    this._journeyID = value;
                    NotifyPropertyChanged("ID");
                }
            }
        }

        private double _lat;

        [Column(CanBeNull = false)]
        public double Latitude
        {
            get
            {
                return this._lat;
            }
            set
            {
                if (this._lat != value)
                {
                    NotifyPropertyChanging("Latitude");
                    this._lat = value;
                    NotifyPropertyChanged("Latitude");
                }
            }
        }

        private double _lon;

        [Column(CanBeNull = false)]
        public double Longitude
        {
            get
            {
                return this._lon;
            }
            set
            {
                if (this._lon != value)
                {
                    NotifyPropertyChanging("Longitude");
                    this._lon = value;
                    NotifyPropertyChanged("Longitude");
                }
            }
        }

        private double _alt;

        [Column(CanBeNull = false)]
        public double Altitude
        {
            get
            {
                return this._alt;
            }
            set
            {
                if (this._alt != value)
                {
                    NotifyPropertyChanging("Altitude");
                    this._alt = value;
                    NotifyPropertyChanged("Altitude");
                }
            }
        }

        /// <summary>
        /// LINQ to SQL listens to PropertyChanging to record an entity as modified before a value
        /// changes, which is why every setter raises it before assigning.
        /// </summary>
        public void NotifyPropertyChanging(string name)
        {
            if (PropertyChanging != null)
                PropertyChanging(this, new PropertyChangingEventArgs(name));
        }

        public void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        
        // Define the entity set for the collection side of the relationship.

        private EntitySet<TrackPoint> _points;

        /// <summary>
        /// Declares CASCADE as the delete rule for the foreign key from TrackPoint.JourneyID to
        /// this journey's ID.
        /// </summary>
        [Association(Name = "Journey_Points", Storage = "_points", ThisKey = "ID", OtherKey = "JourneyID", DeleteRule = "CASCADE")]
        public EntitySet<TrackPoint> Points
        {
            get { return this._points; }
            // Assign replaces the set's contents, so attach and detach run for the items that are
            // added and removed.
            set { this._points.Assign(value); }
        }

        // Attach method.
        private void attach_TrackPoint(TrackPoint pt)
        {
            this.NotifyPropertyChanging("Points");
            // Track points are linked through their Journeys reference rather than by setting a
            // key directly.
            pt.Journeys = this;
        }

        // Detach method.
        private void detach_TrackPoint(TrackPoint pt)
        {
            this.NotifyPropertyChanging("Points");
            pt.Journeys = null;
        }

        // Define the entity set for the collection side of the relationship.

        private EntitySet<WayPoint> _wayPoints;

        /// <summary>
        /// NO ACTION here, unlike Points; DeleteJourney clears the waypoint keys itself before
        /// deleting the journey.
        /// </summary>
        [Association(Name = "Journey_WayPoints", Storage = "_wayPoints", ThisKey = "ID", OtherKey = "JourneyID", DeleteRule = "NO ACTION")]
        public EntitySet<WayPoint> WayPoints
        {
            get { return this._wayPoints; }
            set { this._wayPoints.Assign(value); }
        }

        // Attach method.
        private void attach_WayPoint(WayPoint wp)
        {
            this.NotifyPropertyChanging("WayPoints");
            // Waypoints are linked by copying this journey's ID into their JourneyID.
            wp.JourneyID = this.ID;
        }

        // Detach method.
        private void detach_WayPoint(WayPoint wp)
        {
            this.NotifyPropertyChanging("WayPoints");
            // Guid.Empty marks an unlinked waypoint; DeleteJourney uses the same value.
            wp.JourneyID = Guid.Empty;
        }

    }
}
