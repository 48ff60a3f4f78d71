/*
 * Maps a bool to Visible when true and Collapsed when false for data binding, and maps back by
 * treating only Visible as true; parameter and culture are ignored.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace MyJourney.App
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public BoolToVisibilityConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((Visibility)value) == Visibility.Visible;
        }
    }
}
