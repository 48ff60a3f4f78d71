/*
 * A content control that slides up from below the screen over a fading mask and slides back down
 * to close. OnApplyTemplate looks up the template parts, builds the show and hide storyboards, and
 * marks the template as ready. Loaded then hides the panel off-screen and shows it if IsOpen is
 * already true. After that, each IsOpen change runs ShowPopup or HidePopup. A tap on the mask or a
 * phone back key press closes the panel by clearing IsOpen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;
using System.ComponentModel;

namespace MyJourney.App
{
    public class PopupPanel : ContentControl
    {
        public static readonly DependencyProperty ShowMaskProperty = DependencyProperty.Register("ShowMask", typeof(bool), typeof(PopupPanel), new PropertyMetadata(false));
        public bool ShowMask
        {
            get { return (bool)GetValue(ShowMaskProperty); }
            set { SetValue(ShowMaskProperty, value); }
        }

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(PopupPanel), new PropertyMetadata(false, OnIsOpenProperty));

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private static void OnIsOpenProperty(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var popup = sender as PopupPanel;
            popup.OnIsOpenChanged();
        }

        private void OnIsOpenChanged()
        {
            // IsOpen changes before the template is ready are dropped here; Loaded later shows the
            // panel if IsOpen is already true.
            if (!_isTemplateApplied)
                return;

            if (IsOpen)
                ShowPopup();
            else
                HidePopup();
        }

        public event EventHandler PopupOpened;
        public event EventHandler PopupClosed;

        private Storyboard _sbShow;
        private Storyboard _sbHide;
        private DoubleAnimation _animationShowContent;
        private DoubleAnimation _animationHideContent;
        private CubicEase _easingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut };
        private FrameworkElement _popupArea; // from style
        private FrameworkElement _mask; // from style
        private CompositeTransform _popupTransform;
        private bool _isTemplateApplied = false;

        public PopupPanel()
        {
            DefaultStyleKey = typeof(PopupPanel);
            Loaded += PopupPanel_Loaded;
        }

        void PopupPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // InitUIState reads the template parts, so it needs OnApplyTemplate to have run before
            // Loaded.
            InitUIState();
            if (IsOpen)
                ShowPopup();

            // In the designer the panel is forced open so its content can be seen.
            if (DesignerProperties.IsInDesignTool)
                IsOpen = true;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _popupArea = GetTemplateChild("popupArea") as FrameworkElement;
            _mask = GetTemplateChild("mask") as FrameworkElement;
            _popupTransform = GetTemplateChild("popupTransform") as CompositeTransform;
            // Clearing IsOpen goes through the property callback, so a mask tap reaches HidePopup
            // like any other close.
            _mask.Tap += _mask_Tap;

            // The storyboards target _popupTransform and _mask, so they can only be built once
            // those parts have been fetched above.
            PrepareAnimations();

          
            _isTemplateApplied = true;
        }

        void _mask_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            IsOpen = false;
        }

        private void PrepareAnimations()
        {
            _sbShow = new Storyboard();
            _sbHide = new Storyboard();

            _sbHide.Completed += (s, e) =>
            {
              
                // Collapsing waits for the hide storyboard to finish, so the slide-down stays
                // visible while it plays.
                Visibility = Visibility.Collapsed;
            };

            // ---SHOW---
            // content slide anim
            _animationShowContent = new DoubleAnimation();
            // No From value is set, so the slide starts at the current offset, such as the height
            // set by InitUIState, and ends at rest.
            _animationShowContent.To = 0;
            _animationShowContent.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            _animationShowContent.EasingFunction = _easingFunction;
            Storyboard.SetTarget(_animationShowContent, _popupTransform);
            Storyboard.SetTargetProperty(_animationShowContent, new PropertyPath("TranslateY"));
            _sbShow.Children.Add(_animationShowContent);
            // mask anim
            var anim = new DoubleAnimation();
            anim.From = 0;
            anim.To = 0.5;
            anim.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            Storyboard.SetTarget(anim, _mask);
            Storyboard.SetTargetProperty(anim, new PropertyPath("(UIElement.Opacity)"));
            _sbShow.Children.Add(anim);

            // ---HIDE---
            _animationHideContent = new DoubleAnimation();
            _animationHideContent.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            _animationHideContent.EasingFunction = _easingFunction;
            Storyboard.SetTarget(_animationHideContent, _popupTransform);
            Storyboard.SetTargetProperty(_animationHideContent, new PropertyPath("TranslateY"));
            _sbHide.Children.Add(_animationHideContent);
            // mask anim
            anim = new DoubleAnimation();
            anim.To = 0;
            anim.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            Storyboard.SetTarget(anim, _mask);
            Storyboard.SetTargetProperty(anim, new PropertyPath("(UIElement.Opacity)"));
            _sbHide.Children.Add(anim);
        }

        private void ShowPopup()
        {
            
            Visibility = Visibility.Visible;

            // The mask takes taps only when ShowMask is true, but its fade animation plays either
            // way.
            if (ShowMask)
                _mask.IsHitTestVisible = true;



            // autoclosing fix
            var frame = Application.Current.RootVisual as PhoneApplicationFrame;
            // Removing the handler before adding it keeps repeated opens from subscribing it
            // twice.
            frame.BackKeyPress -= BackKeyPress;
            frame.BackKeyPress += BackKeyPress;

            _sbShow.Begin();

            // PopupOpened is raised as soon as the animation starts, not when it ends.
            if (PopupOpened != null)
                PopupOpened(this, new EventArgs());
        }

        private void BackKeyPress(object sender, CancelEventArgs e)
        {
            // Only a back press that no other handler has cancelled is used; cancelling it here
            // closes the popup and keeps the frame from navigating.
            if (!e.Cancel)
            {
                IsOpen = false;
                e.Cancel = true;
            }
        }

        private void HidePopup()
        {
            // autoclosing fix
            var frame = Application.Current.RootVisual as PhoneApplicationFrame;
            frame.BackKeyPress -= BackKeyPress;

            // The mask stops taking taps at once, while it is still fading out.
            _mask.IsHitTestVisible = false;

            // For example, a popup area 400 pixels tall slides down to TranslateY 400, just below
            // its resting place.
            _animationHideContent.To = _popupArea.ActualHeight;

            _sbHide.Begin();

            // PopupClosed is raised when the hide animation starts, before the panel is collapsed.
            if (PopupClosed != null)
                PopupClosed(this, new EventArgs());
        }

        private void InitUIState()
        {
            // The panel starts pushed down by its own height, so the first show slides it up into
            // view.
            _popupTransform.TranslateY = _popupArea.ActualHeight;
            _mask.IsHitTestVisible = false;
            Visibility = Visibility.Collapsed;
        }


    }
}
