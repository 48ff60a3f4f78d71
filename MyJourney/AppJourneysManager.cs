/*
 * Keeps the app's journeys and photo or video waypoints in step with a local database and records
 * GPS tracks into it. AsyncLoad runs once on a background worker: it starts the GPS watcher, opens
 * or creates the database, reconciles stored image waypoints with the phone's picture library, and
 * loads every journey. The Journeys and Waypoints properties stay null until loading finishes, and
 * then depend on ManagmentMode and CurrentJourney. StartTracking creates a journey and sets
 * IsTracking, after which each GPS position change appends a numbered track point and submits it
 * at once. Changes reach bindings through PropertyChanged and the track and loading events.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Device.Location;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Xml.Serialization;
using System.IO;
using MyJourney.App.Database;
using Microsoft.Xna.Framework.Media;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Microsoft.Phone.Shell;
using ExifLib;
using System.Collections.Specialized;
using System.IO.IsolatedStorage;



namespace MyJourney.App
{
    public class AppJourneysManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Selects what Journeys and Waypoints expose, and changing it raises PropertyChanged for
        /// both.
        /// </summary>
        private JourneysManagmentMode _mgnMode;
        public event EventHandler TrackStarted;
        public event EventHandler TrackEnded;
        public event EventHandler Loading;
        public event EventHandler LoadingEnd;
        public event EventHandler<LoadingProgressChangedEventArgs> LoadingProgressChanged;
        /// <summary>
        /// Static counter shared by StartTracking and watcher_PositionChanged. StartTracking resets
        /// it to 0 for each new journey, so that journey's points are numbered 0, 1, 2 and so on.
        /// </summary>
        public static int TrackPointNumber;

        private JourneyContext _storage;
        /// <summary>
        /// Every item added here is a Journey, and DeleteWaypoint relies on that when it casts.
        /// </summary>
        private ObservableCollection<IGeoPositional> _journeys = new ObservableCollection<IGeoPositional>();
        /// <summary>
        /// After loading, this holds every stored waypoint, newest first. AddWaypoint appends to it
        /// and DeleteWaypoint removes from it.
        /// </summary>
        private ObservableCollection<IGeoPositional> _waypoints = new ObservableCollection<IGeoPositional>();
        private Journey _currentJourney = null;
        private GeoCoordinateWatcher _gpsWatcher;
        private bool _isTracing = false;
        private bool _isLoaded = false;

        public AppJourneysManager()
        {
            _gpsWatcher = new GeoCoordinateWatcher(GeoPositionAccuracy.High);
            // PositionChanged fires only after the reported position moves at least 5 metres.
            _gpsWatcher.MovementThreshold = 5;
            _gpsWatcher.PositionChanged += new EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>(watcher_PositionChanged);
            _gpsWatcher.StatusChanged += new EventHandler<GeoPositionStatusChangedEventArgs>(_gpsWatcher_StatusChanged);
        }


        /// <summary>
        /// The loading events and LoadingProgressChanged are raised on the worker thread, so
        /// handlers that touch UI must dispatch themselves. Idle detection is switched off for the
        /// whole load and switched back on at the end.
        /// </summary>
        public void AsyncLoad()
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (sender, e) =>
            {
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
                // TryStart can hold this worker for up to two minutes before the database work
                // begins.
                Active();
                if (Loading != null) this.Loading(this, new EventArgs());
                InitStorage();
                UpdateWaypointsFromMediaLibrary();
                LoadJourneys();
                // This sets the field rather than the property, so no IsLoaded notification is
                // raised. The dispatched mode notification below is what makes bindings re-read
                // Journeys and Waypoints, which returned null until now.
                _isLoaded = true;
                Deployment.Current.Dispatcher.BeginInvoke(() => OnManagmentModeChanged());
                if (LoadingEnd != null) this.LoadingEnd(this, new EventArgs());
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
            };
            bw.RunWorkerAsync();
        }

        public JourneyContext Storage
        {
            get { return _storage; }
        }

        public bool IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                if (_isLoaded != value)
                {
                    _isLoaded = value;
                    NotifyPropertyChanged("IsLoaded");
                }
            }
        }
        public GeoCoordinateWatcher GPSWatcher
        {
            get { return _gpsWatcher; }
            set
            {
                if (_gpsWatcher != value)
                {
                    _gpsWatcher = value;
                    NotifyPropertyChanged("GPSWatcher");
                }
            }

        }
        public Journey CurrentJourney
        {
            get { return _currentJourney; }
            set
            {
                if (_currentJourney != value)
                {
                    _currentJourney = value;
                    NotifyPropertyChanged("CurrentJourney");
                    OnCurrentJourneyChanged();
                }
            }
        }
        public JourneysManagmentMode ManagmentMode
        {
            get { return _mgnMode; }
            set
            {
                if (_mgnMode != value)
                {
                    _mgnMode = value;
                    NotifyPropertyChanged("ManagmentMode");
                    OnManagmentModeChanged();
                }
            }
        }

        public ObservableCollection<IGeoPositional> Journeys
        {
            // Returns null before loading completes or in any mode other than Trackings.
            get { return (IsLoaded && ManagmentMode == JourneysManagmentMode.Trackings) ? _journeys : null; }
        }

        public INotifyCollectionChanged Waypoints
        {
            // In Trackings mode this returns only the current journey's waypoints, or null when no
            // journey is selected. In every other mode it returns the full list built at load
            // time.
            get
            {
                if (!IsLoaded) return null;
                if (ManagmentMode == JourneysManagmentMode.Trackings)
                {
                    return (CurrentJourney == null) ? null : CurrentJourney.WayPoints;
                }
                return _waypoints;
            }
        }

        public bool IsTracking
        {
            get { return _isTracing; }
            set
            {
                if (_isTracing != value)
                {
                    _isTracing = value;
                    NotifyPropertyChanged("IsTracking");
                }
            }
        }

        private void OnManagmentModeChanged()
        {
            NotifyPropertyChanged("Waypoints");
            NotifyPropertyChanged("Journeys");
        }

        private void OnCurrentJourneyChanged()
        {
            NotifyPropertyChanged("Waypoints");
        }
        private void InitStorage()
        {

            _storage = new JourneyContext(JourneyContext.DBConnectionString);
            // On first run the database file is created empty.
            if (!_storage.DatabaseExists())
            {
                _storage.CreateDatabase();
            }
        }
        private void ReleaseStorage()
        {
            _storage.Dispose();
        }
        private void LoadJourneys()
        {
            foreach (var jny in Storage.AllJourneys)
            {
                // Location is rebuilt from the stored Latitude, Longitude and Altitude of each
                // journey.
                jny.Location = new GeoCoordinate(jny.Latitude, jny.Longitude, jny.Altitude);
                _journeys.Add(jny);
            }
        }
        /// <summary>
        /// Example: the library holds pictures a, b and c, and the stored image waypoints are b and
        /// d. Then d is deleted, a and c each get a new waypoint with EXIF coordinates and a
        /// thumbnail, and one SubmitChanges commits all of it.
        /// </summary>
        private void UpdateWaypointsFromMediaLibrary()
        {
            using (MediaLibrary ml = new MediaLibrary())
            using (PictureCollection pc = ml.Pictures)
            {
                var wps = Storage.ImageWaypoints;
                var picNames = (from pic in pc select pic.Name).ToList();
                var fileNames = (from wp in wps select wp.FileName).ToList();

                // Picture names that have no stored waypoint yet, with duplicates removed by
                // Except.
                var diff = picNames.Except(fileNames).ToList();
                // Stored file names whose picture is no longer in the library.
                var common = fileNames.Except(picNames).ToList();

                foreach (string picName in common)
                {
                    // Single expects exactly one stored waypoint per such file name and throws
                    // otherwise.
                    Storage.WayPoints.DeleteOnSubmit(wps.Single(wp => wp.FileName == picName));
                }

                // Yields each name from diff once, in picture-library order.
                var res = picNames.Intersect(diff);
                int i = 1, totalCount = res.Count();
                foreach (var picName in res)
                {
                    var photos = pc.Where(p => p.Name == picName);
                    // Names shared by several pictures cannot be matched to one waypoint, so they
                    // are skipped and never reported as progress.
                    if (photos.Count() > 1)
                        continue;
                    JpegInfo inf;
                    using (Stream image = photos.First().GetImage())
                        inf = ExifReader.ReadJpeg(image, photos.First().Name);
                    WayPoint wp = new WayPoint
                    {
                        FileName = photos.First().Name,
                        MediaType = WayPointMediaType.Image,
                        TimeStamp = photos.First().Date,
                        Latitude = ExifReader.DecodeLatitude(inf),
                        Longitude = ExifReader.DecodeLongitude(inf),
                    };

                    using (Stream thumbnailData = photos.First().GetThumbnail())
                    {
                        byte[] buff = new byte[thumbnailData.Length];
                        // Read can return fewer bytes than requested, so this loops until the
                        // buffer is full or Read returns 0. n starts at 1 only so the loop is
                        // entered.
                        for (int read = 0, n = 1; read < buff.Length && n > 0; read += n)
                            n = thumbnailData.Read(buff, read, buff.Length - read);
                        wp.Thumbnail = buff;
                        Storage.WayPoints.InsertOnSubmit(wp);
                    }

                    // Because skipped duplicates do not advance i, the final Processed value can
                    // stay below totalCount.
                    NotifyLoadingProgress(i++, totalCount);
                    GC.Collect();
                }
                Storage.SubmitChanges();
            }
            _waypoints.Clear();
            // The in-memory list is rebuilt from all stored waypoints of every media type, not
            // only images, ordered newest first.
            var q = from wp in Storage.WayPoints orderby wp.TimeStamp descending select wp;
            foreach (var wp in q)
            {
                wp.Location = new GeoCoordinate(wp.Latitude, wp.Longitude, wp.Altitude);
                _waypoints.Add(wp);
            }
        }

        protected void ActiveGPS()
        {
            // Waits up to two minutes for the watcher to start and shows the permission prompt if
            // needed. A false result means it did not start in time.
            if (!_gpsWatcher.TryStart(false, TimeSpan.FromMinutes(2)))
            {
                // ActiveGPS runs on the loading worker, so the message box is posted to the UI
                // thread.
                Deployment.Current.Dispatcher.BeginInvoke(() => MessageBox.Show("Start gps failed!"));
            }
        }
        protected void DeactiveGPS()
        {
            _gpsWatcher.Stop();
        }

        public void Active()
        {
            ActiveGPS();
            
        }

        public void Deactive()
        {
            DeactiveGPS();
        }

        private void _gpsWatcher_StatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
        {
            if (IsTracking)
            {
                switch (e.Status)
                {
                }
            }
        }
        private void watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            // Positions arriving while not tracking are dropped.
            if (!_isTracing)
            {
                return;
            }

            if (_gpsWatcher.Status == GeoPositionStatus.Ready)
            {
                TrackPoint p = new TrackPoint
                {
                    Altitude = e.Position.Location.Altitude,
                    Latitude = e.Position.Location.Latitude,
                    Longitude = e.Position.Location.Longitude,
                    TimeStamp = DateTime.Now,
                    Number = TrackPointNumber++
                };
                // Each point is added to the current journey and submitted immediately, one
                // database write per position change.
                _currentJourney.Points.Add(p);
                Storage.TrackPoints.InsertOnSubmit(p);
                Storage.SubmitChanges();
            }
        }

        #region WayPointEditor Start
        /// <summary>
        /// Sets IsTracking and Trackings mode first, which makes Journeys visible. The journey's
        /// first point, number 0, is taken from the watcher's last known position.
        /// </summary>
        public Journey StartTracking()
        {
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            IsTracking = true;
            ManagmentMode = JourneysManagmentMode.Trackings;
            TrackPointNumber = 0;
            Journey newJourney = new Journey();
            newJourney.Location = GPSWatcher.Position.Location;
            _journeys.Add(newJourney);
            Storage.Journeys.InsertOnSubmit(newJourney);
            TrackPoint p = new TrackPoint
            {
                Altitude = newJourney.Location.Altitude,
                Latitude = newJourney.Location.Latitude,
                Longitude = newJourney.Location.Longitude,
                TimeStamp = DateTime.Now,
                Number = TrackPointNumber++
            };

            newJourney.Points.Add(p);
            Storage.SubmitChanges();

            // Assigned after the submit, and the setter raises the Waypoints notification so
            // bindings switch to the new journey's waypoints.
            CurrentJourney = newJourney;
            NotifyTrackStarted();
            return newJourney;
        }

        /// <summary>
        /// CurrentJourney and ManagmentMode are left unchanged, so the finished journey stays
        /// selected.
        /// </summary>
        public void EndTracking()
        {
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
            IsTracking = false;
            NotifyTrackEnd();
        }

        public void AddWaypoint(WayPoint wp)
        {
            // While tracking, the waypoint is also linked by ID to the current journey. It always
            // goes into the global list and the database.
            if (IsTracking)
            {
                wp.JourneyID = CurrentJourney.ID;
                CurrentJourney.WayPoints.Add(wp);
            }
            _waypoints.Add(wp);
            Storage.WayPoints.InsertOnSubmit(wp);
            Storage.SubmitChanges();
        }
        public void DeleteJourney(Journey jny)
        {
            // Cleared first so that Waypoints bindings let go of the journey before it is deleted.
            if (CurrentJourney == jny)
            {
                CurrentJourney = null;
            }
            Storage.DeleteJourney(jny);  

            _journeys.Remove(jny);
        }
        public void DeleteWaypoint(WayPoint wp)
        {
            Journey jny = null;
            // Guid.Empty marks a waypoint with no journey. Otherwise the owning journey must be in
            // _journeys, or Single throws.
            if (wp.JourneyID != Guid.Empty)
            {
                jny = _journeys.Single(j => ((Journey)j).ID == wp.JourneyID) as Journey;
            }
            _waypoints.Remove(wp);
            Storage.DeleteWaypoint(wp, jny);
        }
        #endregion

        void NotifyTrackStarted()
        {
            if (TrackStarted != null) TrackStarted(this, EventArgs.Empty);
        }

        void NotifyTrackEnd()
        {
            if (TrackEnded != null) TrackEnded(this, EventArgs.Empty);
        }

        /// <summary>
        /// During loading this is called on the worker thread.
        /// </summary>
        void NotifyLoadingProgress(int processed, int count)
        {
            if (LoadingProgressChanged != null)
                LoadingProgressChanged(this, new LoadingProgressChangedEventArgs
                {
                    PhotosCount = count,
                    Processed = processed
                });
        }
        void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
    /// <summary>
    /// Processed counts the pictures imported so far, and PhotosCount the new picture names found
    /// in the library.
    /// </summary>
    public class LoadingProgressChangedEventArgs : EventArgs
    {
        public int PhotosCount
        {
            get;
            set;
        }

        public int Processed
        {
            get;
            set;
        }

    }
}
