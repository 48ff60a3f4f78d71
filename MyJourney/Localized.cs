/*
 * Exposes one static Strings resource instance through an instance property, so XAML bindings on
 * any Localized object share the same localized text.
 */
using MyJourney.App.Content;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MyJourney.App
{
    public class Localized
    {
        public Localized()
        {
        }

        static Strings text = new Strings();

        public Strings Text
        {
            get { return text; }
        }
    }
}
