// Stand-in for Silverlight for Windows Phone 7.1: System.Windows.Controls, Shapes, Data, Media, Animation,
// Imaging, Input, Threading and Navigation. Plain shells, but for ItemsControl's Items (a live collection that
// calls OnItemsChanged) and the dispatcher, which runs what it is handed. Templates, containers, bindings,
// animations, media and timers are the phone's runtime and do nothing here.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    public class Control : FrameworkElement
    {
        public object DefaultStyleKey { get; set; }
        public Style Style { get; set; }

        public virtual void OnApplyTemplate()
        {
        }

        /// <summary>Finds nothing: templates are applied by the phone's runtime.</summary>
        protected DependencyObject GetTemplateChild(string childName)
        {
            return null;
        }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
        public DataTemplate ContentTemplate { get; set; }
    }

    public class UserControl : Control
    {
    }

    public class Panel : FrameworkElement
    {
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Border : FrameworkElement
    {
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public class TextBox : Control
    {
        public event TextChangedEventHandler TextChanged;
    }

    public class ProgressBar : Control
    {
        public double Maximum { get; set; }
        public double Value { get; set; }
    }

    public class MediaElement : FrameworkElement
    {
        public MediaElementState CurrentState { get; private set; }
        public Duration NaturalDuration { get; private set; }
        public TimeSpan Position { get; set; }

        public event RoutedEventHandler CurrentStateChanged;

        public void SetSource(Stream stream)
        {
        }

        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Both lists are dropped, so these arguments carry no RemovedItems or AddedItems, unlike
        /// Silverlight's.
        /// </summary>
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
        }
    }

    public class ItemCollection : ObservableCollection<object>
    {
    }

    /// <summary>No containers are generated here: the phone's layout does that.</summary>
    public class ItemContainerGenerator
    {
        public DependencyObject ContainerFromItem(object item)
        {
            return null;
        }

        public object ItemFromContainer(DependencyObject container)
        {
            return null;
        }
    }

    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), new PropertyMetadata(null));

        readonly ItemCollection _items = new ItemCollection();
        readonly ItemContainerGenerator _generator = new ItemContainerGenerator();

        public ItemsControl()
        {
            _items.CollectionChanged += (sender, e) => OnItemsChanged(e);
        }

        public ItemCollection Items { get { return _items; } }
        public ItemContainerGenerator ItemContainerGenerator { get { return _generator; } }
        public DataTemplate ItemTemplate { get; set; }

        /// <summary>
        /// Setting this neither fills Items nor calls OnItemsChanged. In Silverlight, Items then
        /// shows the source's items and each change to them reaches OnItemsChanged.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        protected virtual void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
        }

        protected virtual DependencyObject GetContainerForItemOverride()
        {
            return new ContentControl();
        }

        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
        }

        protected virtual void ClearContainerForItemOverride(DependencyObject element, object item)
        {
        }
    }

    public class ListBox : ItemsControl
    {
        /// <summary>
        /// A plain property: setting it raises no SelectionChanged, which Silverlight raises when
        /// the selection changes.
        /// </summary>
        public object SelectedItem { get; set; }
        public object SelectedValue { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }

    public class Ellipse : FrameworkElement
    {
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public enum BindingMode
    {
        OneWay,
        OneTime,
        TwoWay
    }

    public class Binding
    {
        public Binding()
        {
        }

        public Binding(string path)
        {
            Path = new PropertyPath(path);
        }

        public PropertyPath Path { get; set; }
        public object Source { get; set; }
        public BindingMode Mode { get; set; }
    }
}

namespace System.Windows.Media
{
    public enum MediaElementState
    {
        Closed,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped
    }

    public enum Stretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill
    }

    public class ImageSource : DependencyObject
    {
    }

    public class Transform : DependencyObject
    {
    }

    public class CompositeTransform : Transform
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double Rotation { get; set; }
        public double TranslateY { get; set; }
    }

    public class Brush : DependencyObject
    {
        public Transform RelativeTransform { get; set; }
    }

    public class VideoBrush : Brush
    {
        public Stretch Stretch { get; set; }

        public void SetSource(object source)
        {
        }
    }
}

namespace System.Windows.Media.Animation
{
    public enum EasingMode
    {
        EaseOut,
        EaseIn,
        EaseInOut
    }

    public class CubicEase
    {
        public EasingMode EasingMode { get; set; }
    }

    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
        public CubicEase EasingFunction { get; set; }
    }

    public class Storyboard : Timeline
    {
        readonly Collection<Timeline> _children = new Collection<Timeline>();

        public Collection<Timeline> Children { get { return _children; } }

        /// <summary>
        /// Never raised, because Begin runs nothing. Silverlight raises it when the storyboard
        /// finishes.
        /// </summary>
        public event EventHandler Completed;

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
        }

        public static void SetTargetProperty(Timeline timeline, PropertyPath path)
        {
        }

        public void Begin()
        {
        }

        public void Stop()
        {
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public void SetSource(Stream streamSource)
        {
        }
    }

    public class WriteableBitmap : ImageSource
    {
        /// <summary>Microsoft.Phone's SaveJpeg extension; the camera is the phone's, so it writes nothing here.</summary>
        public void SaveJpeg(Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
        }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>Runs what it is handed, on the caller's thread.</summary>
    public class Dispatcher
    {
        public void BeginInvoke(Action a)
        {
            // The action has run by the time BeginInvoke returns, while Silverlight queues it to
            // run later on the UI thread.
            a();
        }
    }

    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationService
    {
        public bool Navigate(Uri source)
        {
            // Goes nowhere and always returns false. On the phone, Navigate starts the navigation
            // and returns true unless it is cancelled.
            return false;
        }
    }
}
