/*
 * Maps one recorded GPS sample to the TrackPoints table for LINQ to SQL: latitude, longitude,
 * altitude, an optional time, a number and the owning journey's key. Each column setter compares
 * the new value with its backing field and, only on a real change, raises PropertyChanging before
 * the write and PropertyChanged after it, which is the pair of events a DataContext uses to track
 * edits. JourneyID and the Journeys reference are kept in step: the reference setter writes the
 * key field itself and updates the journey's Points collection, while the key setter refuses
 * changes once a journey entity is attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace MyJourney.App.Database
{
    [Table(Name = "TrackPoints")]
    public class TrackPoint : INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// A fresh key is generated on construction, so a new point has a unique primary key before
        /// it is inserted.
        /// </summary>
        public TrackPoint()
        {
            _trackPtID = Guid.NewGuid();
        }
        #region INotifyPropertyChanged Members

        private double _lat, _lon, _alt;
        private int _num;
        private DateTime? _timeStamp;
        private Guid _journeyID;
        private Guid _trackPtID;
        /// <summary>
        /// Storage points LINQ to SQL at the field, so loading a row writes _trackPtID directly and
        /// raises none of the change events.
        /// </summary>
        [Column(IsPrimaryKey = true, Storage = "_trackPtID", DbType = "UniqueIdentifier NOT NULL")]
        public Guid ID
        {
            get { return _trackPtID; }
            set
            {
                // Equal values are skipped, so assigning the current value raises no events and
                // marks nothing as changed; the same guard is used by every column setter.
                if (_trackPtID != value)
                {
                    this.NotifyPropertyChanging("ID");
                    _trackPtID = value;
                    this.NotifyPropertyChanged("ID");
                }
            }
        }
        [Column(CanBeNull = false)]
        public int Number
        {
            get { return _num; }
            set
            {
                if (_num != value)
                {
                    this.NotifyPropertyChanging("Number");
                    _num = value;
                    this.NotifyPropertyChanged("Number");
                }
            }

        }
        [Column(CanBeNull = false)]
        public double Latitude
        {
            get { return _lat; }
            set
            {
                if (_lat != value)
                {
                    this.NotifyPropertyChanging("Latitude");
                    _lat = value;
                    this.NotifyPropertyChanged("Latitude");
                }
            }
        }
        [Column(CanBeNull = false)]
        public double Longitude
        {
            get { return _lon; }
            set
            {
                if (_lon != value)
                {
                    this.NotifyPropertyChanging("Longitude");
                    _lon = value;
                    this.NotifyPropertyChanged("Longitude");
                }
            }
        }
        [Column(CanBeNull = false)]
        public double Altitude
        {
            get { return _alt; }
            set
            {
                if (_alt != value)
                {
                    this.NotifyPropertyChanging("Altitude");
                    _alt = value;
                    this.NotifyPropertyChanged("Altitude");
                }
            }
        }
        [Column(CanBeNull = false)]
        public DateTime? TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                if (_timeStamp != value)
                {
                    this.NotifyPropertyChanging("TimeStamp");
                    _timeStamp = value;
                    this.NotifyPropertyChanged("TimeStamp");
                }
            }
        }
        [Column(Storage = "_journeyID", DbType = "UniqueIdentifier NOT NULL")]
        public Guid JourneyID
        {
            get { return _journeyID; }
            set
            {
                if (_journeyID != value)
                {
                    // Once the Journeys reference is loaded or assigned, the key comes from that
                    // entity; changing the key alone would leave the two naming different
                    // journeys, so the setter throws ForeignKeyReferenceAlreadyHasValueException
                    // instead.
                    if (this._journeys.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.NotifyPropertyChanging("JourneyID");
                    _journeyID = value;
                    this.NotifyPropertyChanged("JourneyID");
                }
            }
        }
        /// <summary>
        /// Holds the loaded or assigned Journey; its HasLoadedOrAssignedValue decides whether
        /// JourneyID may still be set on its own.
        /// </summary>
        private System.Data.Linq.EntityRef<Journey> _journeys;

        [Association(Name = "Point_Journey", Storage = "_journeys", ThisKey = "JourneyID",OtherKey = "ID",IsForeignKey = true)]
        public Journey Journeys
        {
            get
            {
                return this._journeys.Entity;
            }
            set
            {
                Journey previousValue = this._journeys.Entity;
                // The second test lets the first assignment through even when it equals the
                // current Entity, for example null on a reference never loaded, so the reference
                // becomes marked as assigned.
                if (((previousValue != value) 
                            || (this._journeys.HasLoadedOrAssignedValue == false)))
                {
                    this.NotifyPropertyChanging("Journeys");
                    if ((previousValue != null))
                    {
                        // The reference is cleared before this point is removed from the old
                        // journey's Points, so if that removal calls back into this setter it
                        // finds null on both sides with an assigned value and changes nothing.
                        this._journeys.Entity = null;
                        previousValue.Points.Remove(this);
                    }
                    this._journeys.Entity = value;
                    if ((value != null))
                    {
                        value.Points.Add(this);
                        // The key field is written directly rather than through JourneyID, whose
                        // setter would throw now that the reference has a value. Example: moving a
                        // point from journey A to B removes it from A.Points, adds it to B.Points
                        // and sets _journeyID to B.ID.
                        this._journeyID = value.ID;
                    }
                    else
                    {
                        // Detaching from a journey leaves the empty Guid as the key.
                        this._journeyID = default(Guid);
                    }
                    this.NotifyPropertyChanged("Journeys");
                }
            }
        }

        /// <summary>
        /// Called before each field write; with no subscribers nothing is raised.
        /// </summary>
        public void NotifyPropertyChanging(string name)
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, new PropertyChangingEventArgs(name));
            }
        }

        /// <summary>
        /// Called after each field write so bound views and the DataContext see the new value.
        /// </summary>
        public void NotifyPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;


        #endregion
    }
}
