/*
 * Backs a XAML user control with two bindable dependency properties, the collection of named tile
 * sources and the current one, both null by default. InitTileSources replaces the collection with
 * a new empty one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

namespace MyJourney.App
{
    public partial class MapTileSourceManager : UserControl
    {
        public static readonly DependencyProperty MapTileSourcesProperty =
            DependencyProperty.Register("MapTileSources", typeof(ObservableCollection<NamedTileSource>), typeof(MapTileSourceManager),
            new PropertyMetadata(null));

        public ObservableCollection<NamedTileSource> MapTileSources
        {
            get { return (ObservableCollection<NamedTileSource>)GetValue(MapTileSourcesProperty); }
            set { SetValue(MapTileSourcesProperty, value); }
        }

        public static readonly DependencyProperty CurrentTileSourceProperty =
            DependencyProperty.Register("CurrentTileSource", typeof(NamedTileSource), typeof(MapTileSourceManager),
            new PropertyMetadata(null));

        public NamedTileSource CurrentTileSource
        {
            get { return (NamedTileSource)GetValue(CurrentTileSourceProperty); }
            set { SetValue(CurrentTileSourceProperty, value); }
        }

        void InitTileSources()
        {
            // Assigning through the property goes through SetValue, so bindings on MapTileSources
            // see the new empty collection.
            MapTileSources = new ObservableCollection<NamedTileSource>();
        }

        public MapTileSourceManager()
        {
            // Loads the control's XAML and connects its named elements; it must run before those
            // elements are used.
            InitializeComponent();
        }
    }
}
