/*
 * Declares a templated control whose look comes from the default style keyed by its own type. Its
 * state is three dependency properties for the template to bind: the list of available named tile
 * sources, the selected one, and whether the panel is open. None has a change callback, so the
 * control's code reacts to none of them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace MyJourney.App
{
    public class MapConfigPanel : Control
    {
        public static readonly DependencyProperty SupportedMapTilesProperty =
            DependencyProperty.Register("SupportedMapTiles", typeof(ObservableCollection<NamedTileSource>), typeof(MapConfigPanel),
            new PropertyMetadata(null));
        public ObservableCollection<NamedTileSource> SupportedMapTiles
        {
            get { return (ObservableCollection<NamedTileSource>)GetValue(SupportedMapTilesProperty); }
            set { SetValue(SupportedMapTilesProperty, value); }
        }

        public static readonly DependencyProperty CurrentMapTileProperty =
            DependencyProperty.Register("CurrentMapTile", typeof(NamedTileSource), typeof(MapConfigPanel),
            new PropertyMetadata(null));
        public NamedTileSource CurrentMapTile
        {
            get { return (NamedTileSource)GetValue(CurrentMapTileProperty); }
            set { SetValue(CurrentMapTileProperty, value); }
        }

        /// <summary>
        /// Defaults to false unless a binding or caller sets it.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(Boolean), typeof(MapConfigPanel),
            new PropertyMetadata(false));
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public MapConfigPanel()
        {
            // Makes the framework look up this control's default style in the theme resources;
            // without it the control gets no template.
            this.DefaultStyleKey = typeof(MapConfigPanel);
        }
    }
}
