/*
 * Maps a waypoint media type to visibility for a one-way binding: Video shows the icon, every
 * other type hides it.
 */
using System;
using System.Windows;
using System.Windows.Data;

using MyJourney.App.Database;

namespace MyJourney.App
{
    public class MediaTypeToVideoIconVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed WayPointMediaType; the cast fails on anything else.
            if ((MyJourney.App.Database.WayPointMediaType)value == WayPointMediaType.Video)
            {
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
