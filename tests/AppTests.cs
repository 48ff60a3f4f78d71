/*
 * Builds an App as the phone would and checks that it becomes Application.Current, owns a journeys
 * manager and a PhoneApplicationFrame root, and that QuitApp throws QuitException.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyJourney.App.Tests
{
    public class AppTests
    {
        [Fact]
        public void ThePhoneStartsTheAppWithItsJourneysManagerAndQuitAppEndsIt()
        {
            App app = new App();

            Assert.Same(app, Application.Current);
            Assert.NotNull(app.JourneysManager);
            Assert.IsType<PhoneApplicationFrame>(app.RootVisual);
            Assert.Equal("QuitException", Record.Exception(() => app.QuitApp()).GetType().Name);
        }
    }
}
