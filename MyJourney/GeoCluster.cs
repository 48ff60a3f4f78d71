/*
 * Supplies a base class for map objects that have a geographic Location and raise change
 * notifications, and a cluster type built on it. GeoCluster adds a notifying Count and an
 * observable list of grouped positional items. Count is a separate value and is not derived from
 * that list, so whoever fills the list must also set Count.
 */
using System.Device.Location;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using System.ComponentModel;
using System.Collections.ObjectModel;

namespace MyJourney.App
{
    public abstract class GeoPositionBasedObject : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyPropertyChanging, IGeoPositional
    {
        GeoCoordinate _location = null;
        public GeoCoordinate Location
        {
            get { return _location; }
            set
            {
                // The base Location setter raises only PropertyChanged, with no PropertyChanging
                // beforehand, unlike GeoCluster.Count.
                if (_location != value)
                {
                    _location = value;
                    NotifyPropertyChanged("Location");
                }
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanging(string propertyName)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
    }
    public class GeoCluster : GeoPositionBasedObject
    {
        int _count = 0;
        public int Count
        {
            get { return _count; }
            set
            {
                if (_count != value)
                {
                    NotifyPropertyChanging("Count");
                    _count = value;
                    NotifyPropertyChanged("Count");
                }
            }
        }

        /// <summary>
        /// Created in the constructor and only replaceable inside this class, so bindings can hold
        /// on to the same collection for the object's lifetime.
        /// </summary>
        public ObservableCollection<IGeoPositional> ClusteredItems { get; private set; }
        public GeoCluster()
        {
            ClusteredItems = new ObservableCollection<IGeoPositional>();
        }
    }
}
