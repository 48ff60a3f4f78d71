// Stand-in for Silverlight for Windows Phone 7.1, System.Windows: dependency properties, the application,
// the element base classes and the small value types MyJourney uses. The XAML runtime is the phone's and is
// not rebuilt: LoadComponent loads nothing, FindName and GetTemplateChild find nothing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyProperty
    {
        internal PropertyMetadata Metadata;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            // The name, property type and owner are ignored here, and a value is never checked
            // against the type; Silverlight rejects a value of the wrong type when it is set.
            return new DependencyProperty { Metadata = typeMetadata ?? new PropertyMetadata(null) };
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public Dispatcher Dispatcher { get { return Deployment.Current.Dispatcher; } }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return _values.TryGetValue(dp, out value) ? value : dp.Metadata.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object oldValue = GetValue(dp);
            _values[dp] = value;
            OnValueChanged(dp, oldValue, value);
        }

        public void ClearValue(DependencyProperty dp)
        {
            object oldValue = GetValue(dp);
            _values.Remove(dp);
            OnValueChanged(dp, oldValue, dp.Metadata.DefaultValue);
        }

        void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (!Equals(oldValue, newValue) && dp.Metadata.PropertyChangedCallback != null)
            {
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(oldValue, newValue));
            }
        }
    }

    public class Deployment : DependencyObject
    {
        static readonly Deployment _current = new Deployment();
        readonly Dispatcher _dispatcher = new Dispatcher();

        public static Deployment Current { get { return _current; } }

        public new Dispatcher Dispatcher { get { return _dispatcher; } }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Loads nothing: the XAML runtime is the phone's.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
        }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
    }

    public class ResourceDictionary
    {
        readonly Dictionary<object, object> _items = new Dictionary<object, object>();

        public object this[object key]
        {
            get
            {
                object value;
                return _items.TryGetValue(key, out value) ? value : null;
            }
            set { _items[key] = value; }
        }
    }

    public class Style
    {
    }

    public class DataTemplate
    {
    }

    public class PropertyPath
    {
        /// <summary>
        /// The path is dropped here; Silverlight keeps it in the Path property.
        /// </summary>
        public PropertyPath(string path)
        {
        }
    }

    public struct Point
    {
        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Rect
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get { return X; } }
        public double Top { get { return Y; } }
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }
    }

    public struct Duration
    {
        readonly TimeSpan? _timeSpan;

        public Duration(TimeSpan timeSpan)
        {
            _timeSpan = timeSpan;
        }

        public bool HasTimeSpan { get { return _timeSpan.HasValue; } }
        public TimeSpan TimeSpan { get { return _timeSpan.Value; } }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        /// <summary>
        /// Defaults to false here, as a plain bool; Silverlight elements start hit-testable, with
        /// true.
        /// </summary>
        public bool IsHitTestVisible { get; set; }
        public Transform RenderTransform { get; set; }

        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> Hold;
    }

    public class FrameworkElement : UIElement
    {
        public FrameworkElement()
        {
            Resources = new ResourceDictionary();
            Width = double.NaN;
            Height = double.NaN;
        }

        public DependencyObject Parent { get; internal set; }
        public ResourceDictionary Resources { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>No layout pass runs here: the size is the one that is set.</summary>
        public double ActualWidth { get { return double.IsNaN(Width) ? 0 : Width; } }
        public double ActualHeight { get { return double.IsNaN(Height) ? 0 : Height; } }

        /// <summary>
        /// Loaded and Unloaded are never raised here; Silverlight raises them as the element enters
        /// or leaves the live visual tree.
        /// </summary>
        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

        /// <summary>Finds nothing: no XAML is loaded here.</summary>
        public object FindName(string name)
        {
            return null;
        }

        /// <summary>
        /// Does nothing here; Silverlight attaches the binding so the property follows its source.
        /// </summary>
        public void SetBinding(DependencyProperty dp, Binding binding)
        {
        }
    }

    public class VisualState : DependencyObject
    {
        public string Name { get; set; }
    }

    public class VisualStateGroup : DependencyObject
    {
    }

    public static class VisualStateManager
    {
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            // Always false here, and no state is entered; Silverlight returns true once the
            // control moves to a state it defines.
            return false;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplateVisualStateAttribute : Attribute
    {
        public string Name { get; set; }
        public string GroupName { get; set; }
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    /// <summary>A plain dialog: nobody answers here, so it is taken as OK.</summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return MessageBoxResult.OK;
        }
    }
}

namespace System.ComponentModel
{
    public static class DesignerProperties
    {
        public static bool IsInDesignTool { get { return false; } }
    }
}
