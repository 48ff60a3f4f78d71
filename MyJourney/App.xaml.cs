/*
 * Sets up the application object: the constructor hooks the unhandled-exception handler, loads
 * App.xaml, creates the AppJourneysManager and makes a PhoneApplicationFrame the root visual.
 * Application_Activated and Application_Deactivated pass those events on to the manager. Unhandled
 * exceptions break into an attached debugger, except the QuitException that QuitApp throws to end
 * the app.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace MyJourney.App
{
    public partial class App : Application
    {
        /// <summary>
        /// 视频缩略图的尺寸
        /// </summary>
        public const int ThumbnailWidth = 160;
        public const int ThumbnailHeight = 120;

        /// <summary>
        /// 应用程序唯一的旅程管理对象
        /// </summary>
        public AppJourneysManager JourneysManager { get; private set; }

        public App()
        {
            UnhandledException += Application_UnhandledException;
            InitializeComponent();
            JourneysManager = new AppJourneysManager();
            RootVisual = new PhoneApplicationFrame();
        }

        /// <summary>
        /// 退出应用程序：抛出不处理的 QuitException，应用程序随之关闭
        /// </summary>
        public void QuitApp()
        {
            throw new QuitException();
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            JourneysManager.Active();
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            JourneysManager.Deactive();
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // QuitException is the deliberate way out through QuitApp, so it returns before the
            // debugger break that any other exception gets when a debugger is attached.
            if (e.ExceptionObject is QuitException)
            {
                return;
            }
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
