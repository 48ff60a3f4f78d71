/*
 * Defines a LINQ to SQL entity for one media waypoint, stored in the WayPoints table. Every mapped
 * property's setter compares the new value with the stored one. Only when they differ does it
 * raise PropertyChanging, write the field, then raise PropertyChanged, so change tracking sees
 * each real edit. Location is not a mapped column: its setter copies altitude, longitude and
 * latitude into the mapped properties.
 */
using System;
using System.Data.Linq.Mapping;
using System.Device.Location;
using System.ComponentModel;

namespace MyJourney.App.Database
{
  /// <summary>
  /// By declaration order Image is 0 and Video is 1, so reordering the members changes their
  /// numeric values.
  /// </summary>
  public enum WayPointMediaType { Image, Video };

  [Table(Name = "WayPoints")]
  public class WayPoint : INotifyPropertyChanged, INotifyPropertyChanging, IGeoPositional
  {
    /// <summary>
    /// Only the Location setter fills this field; loading a row sets the three coordinate columns
    /// but leaves this null.
    /// </summary>
    private GeoCoordinate _location;
    private double _lat;
    private double _lon;
    private double _alt;
    private DateTime? _timeStamp;
    private Guid _wayPointID;
    private WayPointMediaType _type;
    private string _fileName;
    private Guid _journeyID;
    private string _description;

    private byte[] _thumbnail;

    public GeoCoordinate Location
    {
      get { return _location; }
      set
      {
        // The value must not be null, because the lines below read its coordinates.
        if (_location != value)
        {
          NotifyPropertyChanging("Location");
          _location = value;
          // These three writes happen between Location's own changing and changed events, and each
          // raises its own pair if its value differs.
          Altitude = value.Altitude;
          Longitude = value.Longitude;
          Latitude = value.Latitude;
          NotifyPropertyChanged("Location");
        }
      }
    }

    public WayPoint()
    {
      // Each new instance gets a fresh key, so it can be inserted without assigning an ID first.
      this._wayPointID = System.Guid.NewGuid();
      // The journey key stays Guid.Empty until a caller sets JourneyID.
      this._journeyID = System.Guid.Empty;
    }

    /// <summary>
    /// Because Storage names the field, rows loaded from the database write _wayPointID directly,
    /// so no change events fire during loading.
    /// </summary>
    [Column(Name = "ID", Storage = "_wayPointID", DbType = "UniqueIdentifier NOT NULL", IsPrimaryKey = true)]
    public Guid ID
    {
      get { return _wayPointID; }
      set
      {
        if (_wayPointID != value)
        {
          NotifyPropertyChanging("ID");
          _wayPointID = value;
          NotifyPropertyChanged("ID");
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
          NotifyPropertyChanging("Latitude");
          _lat = value;
          NotifyPropertyChanged("Latitude");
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
          NotifyPropertyChanging("Longitude");
          _lon = value;
          NotifyPropertyChanged("Longitude");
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
          NotifyPropertyChanging("Altitude");
          _alt = value;
          NotifyPropertyChanged("Altitude");
        }
      }
    }

    /// <summary>
    /// A null value here is stored as a database NULL.
    /// </summary>
    [Column(CanBeNull = true)]
    public DateTime? TimeStamp
    {
      get { return _timeStamp; }
      set
      {
        if (_timeStamp != value)
        {
          NotifyPropertyChanging("TimeStamp");
          _timeStamp = value;
          NotifyPropertyChanged("TimeStamp");
        }
      }
    }

    [Column(CanBeNull = false)]
    public WayPointMediaType MediaType
    {
      get { return _type; }
      set
      {
        if (_type != value)
        {
          NotifyPropertyChanging("MediaType");
          _type = value;
          NotifyPropertyChanged("MediaType");
        }
      }
    }

    [Column(CanBeNull = false)]
    public string FileName
    {
      get { return _fileName; }
      set
      {
        if (_fileName != value)
        {
          NotifyPropertyChanging("FileName");
          _fileName = value;
          NotifyPropertyChanged("FileName");
        }
      }
    }

    [Column]
    public string Description
    {
      get { return _description; }
      set
      {
        // For strings, != compares contents, so assigning an equal string raises no events.
        if (_description != value)
        {
          NotifyPropertyChanging("Description");
          _description = value;
          NotifyPropertyChanged("Description");
        }
      }
    }

    [Column]
    public byte[] Thumbnail
    {
      get { return _thumbnail; }
      set
      {
        // Arrays are compared by reference: a new array with the same bytes counts as a change,
        // while editing the existing array in place raises nothing.
        if (_thumbnail != value)
        {
          NotifyPropertyChanging("Thumbnail");
          _thumbnail = value;
          NotifyPropertyChanged("Thumbnail");
        }
      }
    }

    [Column(Name = "JourneyID", Storage = "_journeyID", DbType = "UniqueIdentifier")]
    public Guid JourneyID
    {
      get { return _journeyID; }
      set
      {
        if (_journeyID != value)
        {
          NotifyPropertyChanging("JourneyID");
          _journeyID = value;
          NotifyPropertyChanged("JourneyID");
        }
      }
    }

    #region NotifyProperties
    /// <summary>
    /// When nothing is subscribed, both methods return without doing anything.
    /// </summary>
    public void NotifyPropertyChanging(string name) { if (this.PropertyChanging != null) PropertyChanging(this, new PropertyChangingEventArgs(name)); }
    public void NotifyPropertyChanged(string name) { if (this.PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name)); }
    
    public event PropertyChangedEventHandler PropertyChanged;
    public event PropertyChangingEventHandler PropertyChanging;
    #endregion
  }
}
