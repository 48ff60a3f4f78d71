/*
 * Templated video control that plays a stream in a MediaElement, shows a thumbnail until playback
 * starts, and reports position through a text label and a progress bar refreshed by a 100 ms
 * timer. OnApplyTemplate looks up the named template parts and attaches gestures to the layout
 * grid: a tap toggles play and pause, and a horizontal drag seeks. MediaElement state changes
 * drive the timer and the Stoped, Paused and Playing visual states. SetSource needs the template
 * applied first, and ReleaseStream stops playback and disposes the stream it was given.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Threading;
using Microsoft.Phone.Controls;

namespace MyJourney.App
{
    [TemplateVisualState(Name = "Stoped", GroupName = "PlayBackStates")]
    [TemplateVisualState(Name = "Paused", GroupName = "PlayBackStates")]
    [TemplateVisualState(Name = "Playing", GroupName = "PlayBackStates")]
    public class VideoPlayer : Control
    {
        MediaElement _video;
        Image _thumbnail;
        Grid _layout;
        DispatcherTimer _timer;
        TextBlock _txt;
        ProgressBar _slider;
        GestureListener _gestureListener;
        /// <summary>
        /// The stream last passed to SetSource, kept so ReleaseStream can dispose it.
        /// </summary>
        Stream _videoStream;

        public VideoPlayer()
        {
            this.DefaultStyleKey = typeof(VideoPlayer);

            _timer = new DispatcherTimer();
            // Ticks every 100 ms while started, refreshing the position text and the progress bar.
            _timer.Interval = TimeSpan.FromSeconds(0.1);
            _timer.Tick += new EventHandler(_timer_Tick);

            this.Loaded += new RoutedEventHandler(VideoPlayer_Loaded);

        }

        void _timer_Tick(object sender, EventArgs e)
        {
            // The duration is unknown until the media has opened, so the display shows zeros until
            // then; the bar's Maximum and Value are both in milliseconds.
            if (_video.NaturalDuration.HasTimeSpan)
            {
                _txt.Text = string.Format("{0} / {1}", _video.Position.ToString(@"g"), _video.NaturalDuration.TimeSpan.ToString("g"));
                _slider.Maximum = _video.NaturalDuration.TimeSpan.TotalMilliseconds;
                _slider.Value = _video.Position.TotalMilliseconds;
            }
            else
            {
                _txt.Text = @"00:00:00 / 00:00:00";
                _slider.Value = 0;
            }
        }

        void VideoPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, "Stoped", true);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must supply _videoSurface and _layout, since their events are hooked
            // straight away.
            this._video = this.GetTemplateChild(@"_videoSurface") as MediaElement;
            _video.CurrentStateChanged += new RoutedEventHandler(_video_CurrentStateChanged);

            this._layout = this.GetTemplateChild(@"_layout") as Grid;
            this._thumbnail = this.GetTemplateChild(@"_thumbnail") as Image;
            this._txt = this.GetTemplateChild("_progress") as TextBlock;
            this._slider = this.GetTemplateChild("_slider") as ProgressBar;

            _gestureListener = GestureService.GetGestureListener(this._layout);
            _gestureListener.Tap += new EventHandler<GestureEventArgs>(_gestureListener_Tap);
            _gestureListener.DragDelta += new EventHandler<DragDeltaGestureEventArgs>(_gestureListener_DragDelta);
            _gestureListener.DragStarted += new EventHandler<DragStartedGestureEventArgs>(_gestureListener_DragStarted);
        }

        void _gestureListener_DragStarted(object sender, DragStartedGestureEventArgs e)
        {
            // Playback pauses when a drag starts and stays paused after it ends; a tap resumes it.
            this._video.Pause();
        }

        void _gestureListener_DragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            if (e.Direction == Orientation.Horizontal)
            {
                TimeSpan newPos = _video.Position;
                // Each horizontal pixel moves the position by 10 ms: a 30 pixel drag to the right
                // adds 300 ms, and dragging left subtracts. The result is clamped to zero and,
                // once the duration is known, to the end.
                newPos += TimeSpan.FromMilliseconds(e.HorizontalChange * 10);
                if (newPos < VideoPlayer.Position0)
                    newPos = VideoPlayer.Position0;
                else if (_video.NaturalDuration.HasTimeSpan && newPos > _video.NaturalDuration.TimeSpan)
                    newPos = _video.NaturalDuration.TimeSpan;

                _video.Position = newPos;
            }
        }

        void _gestureListener_Tap(object sender, GestureEventArgs e)
        {
            // Opening is handled like Paused and Stopped, so a tap before the media has opened
            // already requests playback; the thumbnail is hidden whenever playback is requested.
            switch (_video.CurrentState)
            {
                case System.Windows.Media.MediaElementState.Paused:
                case System.Windows.Media.MediaElementState.Opening:
                case System.Windows.Media.MediaElementState.Stopped:
                    this._thumbnail.Visibility = Visibility.Collapsed;
                    _video.Play();
                    break;

                case System.Windows.Media.MediaElementState.Playing:
                    _video.Pause();
                    break;
            }
        }

        void _video_CurrentStateChanged(object sender, RoutedEventArgs e)
        {
            switch (_video.CurrentState)
            {
                case System.Windows.Media.MediaElementState.Stopped:
                    // Only Stopped halts the timer; Paused keeps it running, so seeks made while
                    // paused still update the display.
                    _timer.Stop();
                    VisualStateManager.GoToState(this, "Stoped", true);
                    break;

                case System.Windows.Media.MediaElementState.Playing:
                    _timer.Start();
                    VisualStateManager.GoToState(this, "Playing", true);
                    break;

                case System.Windows.Media.MediaElementState.Paused:
                    _timer.Start();
                    VisualStateManager.GoToState(this, "Paused", true);
                    break;

                // Opening starts the timer without changing the visual state.
                case System.Windows.Media.MediaElementState.Opening:
                    _timer.Start();
                    break;

            }
        }

        /// <summary>
        /// Zero position, used as the lower clamp when dragging.
        /// </summary>
        static TimeSpan Position0 = new TimeSpan();

        public void SetSource(Stream videoStream, Stream Thumbnail)
        {
            // Resets to the stopped look and shows the new thumbnail over the video surface until
            // a tap starts playback.
            VisualStateManager.GoToState(this, "Stoped", true);

            System.Windows.Media.Imaging.BitmapImage img = new System.Windows.Media.Imaging.BitmapImage();
            img.SetSource(Thumbnail);
            this._thumbnail.Source = img;
            this._thumbnail.Visibility = Visibility.Visible;

            _video.SetSource(videoStream);
            _videoStream = videoStream;
        }

        public void ReleaseStream()
        {
            // Stops playback before disposing the stream the MediaElement reads from; because the
            // field is cleared, a second call only stops the video again.
            this._video.Stop();
            if (_videoStream != null)
            {
                _videoStream.Dispose();
                _videoStream = null;
            }
        }

    }
}
