/*
 * Helper class with only an empty parameterless constructor and no state.
 */
using System.Data.Linq;
using Microsoft.Phone.Data.Linq;
using System.IO.IsolatedStorage;
using System.Device.Location;

namespace MyJourney.App.Database
{
    public class DBHelper
    {
        public DBHelper()
        {

        }
    }
}
