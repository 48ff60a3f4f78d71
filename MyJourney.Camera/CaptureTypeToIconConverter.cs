/*
 * Maps capture-mode and flash-mode enum values to images for one-way XAML bindings. Each converter
 * casts the bound value to its enum and returns whichever ImageSource was assigned to the matching
 * property. ConvertBack throws, so these converters can only carry values from source to target.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace MyJourney.Camera
{
    /// <summary>
    /// Photo, Video and Off hold one image for each CaptureType value. A property left unset yields
    /// null, so the bound target shows nothing for that mode.
    /// </summary>
    public class CaptureTypeToIconConverter : IValueConverter
    {
        public ImageSource Photo{ get; set;}

        public ImageSource Video{ get; set;}

        public ImageSource Off{ get; set;}

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource source = null;

            // Unboxing throws if value is null. A value outside the three cases leaves source
            // null.
            switch ((CaptureType)value)
            {
                case CaptureType.Video:
                    source = this.Video;
                    break;
                case CaptureType.Photo:
                    source = this.Photo;
                    break;
                case CaptureType.Off:
                    source = this.Off;
                    break;
            }

            return source;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion runs one way only, so a binding that writes back through this converter
            // gets this exception.
            throw new NotSupportedException();
        }
    }

    public class FlushModeToIconConverter : IValueConverter
    {
        public ImageSource Auto { get; set; }

        public ImageSource On { get; set; }

        public ImageSource Off { get; set; }

        public ImageSource RedEyeReduction { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource source = null;

            // Same pattern as the capture converter, keyed on the device flash mode. Each of the
            // four modes has its own image property.
            switch ((Microsoft.Devices.FlashMode)value)
            {
                case Microsoft.Devices.FlashMode.Auto:
                    source = this.Auto;
                    break;
                case Microsoft.Devices.FlashMode.On:
                    source = this.On;
                    break;
                case Microsoft.Devices.FlashMode.Off:
                    source = this.Off;
                    break;
                case Microsoft.Devices.FlashMode.RedEyeReduction:
                    source = this.RedEyeReduction;
                    break;
            }
            return source;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
