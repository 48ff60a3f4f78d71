// Stand-in for the phone's part at launch and no more: it creates the App, as the phone does when the user
// starts MyJourney, and prints what started. Pages are not shown: the XAML runtime is the phone's.
using System;
using System.Windows;
using MyJourney.App;

namespace PhoneHost
{
    public static class Program
    {
        public static void Main()
        {
            App app = new App();
            Console.WriteLine("Started {0}", Application.Current.GetType().FullName);
            Console.WriteLine("  journeys manager: {0} (loaded: {1}, GPS: {2})", app.JourneysManager.GetType().FullName,
                app.JourneysManager.IsLoaded, app.JourneysManager.GPSWatcher.Status);
            Console.WriteLine("  root visual: {0}", app.RootVisual.GetType().FullName);
        }
    }
}
