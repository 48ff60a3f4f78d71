// Stand-in for Microsoft.Phone (pages, frame, shell, application bar, application service), the Silverlight
// for Windows Phone Toolkit (ListPicker, CustomMessageBox, GestureService), Coding4Fun.Phone.Controls and the
// AdMob banner. Plain shells: no dialog is answered, no gesture is made, no ad is ever served.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public enum PageOrientation
    {
        None,
        Portrait,
        LandscapeLeft,
        LandscapeRight
    }

    public class OrientationChangedEventArgs : EventArgs
    {
        public PageOrientation Orientation { get; set; }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        public event EventHandler<CancelEventArgs> BackKeyPress;
    }

    public class PhoneApplicationPage : UserControl
    {
        public PhoneApplicationPage()
        {
            // Each page makes its own NavigationService here, and its Navigate goes nowhere and
            // returns false. On the phone a page uses the frame's service.
            NavigationService = new NavigationService();
        }

        public IApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; private set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }
    }

    public class ListPicker : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(ListPicker), new PropertyMetadata(null));
    }

    public enum CustomMessageBoxResult
    {
        LeftButton,
        RightButton,
        None
    }

    public class DismissedEventArgs : EventArgs
    {
        public CustomMessageBoxResult Result { get; set; }
    }

    /// <summary>A plain dialog: it is not shown here, so it is never dismissed.</summary>
    public class CustomMessageBox : ContentControl
    {
        public string Caption { get; set; }
        public string Message { get; set; }
        public object LeftButtonContent { get; set; }
        public object RightButtonContent { get; set; }
        public bool IsFullScreen { get; set; }

        public event EventHandler<DismissedEventArgs> Dismissed;

        public void Show()
        {
        }
    }

    public class GestureEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class DragStartedGestureEventArgs : GestureEventArgs
    {
    }

    public class DragDeltaGestureEventArgs : GestureEventArgs
    {
        public Orientation Direction { get; set; }
        public double HorizontalChange { get; set; }
    }

    public class GestureListener
    {
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<DragStartedGestureEventArgs> DragStarted;
        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;
    }

    public static class GestureService
    {
        public static GestureListener GetGestureListener(DependencyObject obj)
        {
            // A new listener is made on every call, so handlers added through one call are never
            // linked to the element. The toolkit keeps one listener for each element and gives the
            // same one back on each call.
            return new GestureListener();
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    /// <summary>The phone always runs one; the App's XAML declares it, which is not loaded here, so the first use makes it.</summary>
    public class PhoneApplicationService
    {
        static PhoneApplicationService _current;
        readonly Dictionary<string, object> _state = new Dictionary<string, object>();

        public PhoneApplicationService()
        {
            _current = this;
        }

        public static PhoneApplicationService Current
        {
            get { return _current ?? new PhoneApplicationService(); }
        }

        public IDictionary<string, object> State { get { return _state; } }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
    }

    public interface IApplicationBar
    {
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public class ApplicationBar : IApplicationBar
    {
        readonly ArrayList _buttons = new ArrayList();
        readonly ArrayList _menuItems = new ArrayList();

        public IList Buttons { get { return _buttons; } }
        public IList MenuItems { get { return _menuItems; } }
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
    }
}

namespace Coding4Fun.Phone.Controls
{
    public class ProgressOverlay : ContentControl
    {
    }

    public class RoundToggleButton : ContentControl
    {
    }

    public class ChatBubbleTextBox : TextBox
    {
    }
}

namespace Google.AdMob.Ads.WindowsPhone7
{
    public class GpsLocation
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
    }
}

namespace Google.AdMob.Ads.WindowsPhone7.WPF
{
    /// <summary>No ad is ever served: every request fails.</summary>
    public class BannerAd : Control
    {
        public Google.AdMob.Ads.WindowsPhone7.GpsLocation GpsLocation { get; set; }

        public event EventHandler AdReceived;
        public event EventHandler AdFailed;

        public void ShowNewAd()
        {
            if (AdFailed != null)
                AdFailed(this, EventArgs.Empty);
        }
    }
}
