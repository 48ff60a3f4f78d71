/*
 * Static helpers that turn objects into XML with XmlSerializer, either as UTF-8 strings in memory
 * or as files in the application's isolated storage, plus a timestamp string for naming files.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.IsolatedStorage;
using System.Device.Location;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Windows.Resources;

namespace MyJourney.App
{
    public static class Utility
    {
        public static string XmlSerialize<T>( T obj)
        {
            string xml = String.Empty;

            XmlSerializer mySerializer = new XmlSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream())
            {
                mySerializer.Serialize(ms, obj);
                // The serialized bytes are decoded as UTF-8, and ms.Length covers everything
                // written since the stream started empty.
                xml = Encoding.UTF8.GetString(ms.ToArray(), 0, (int)ms.Length);
            }

            return xml;

        }

        public static T XmlDeserialize<T>(string xmlString)
        {
            T result = default(T);

            XmlSerializer mySerializer = new XmlSerializer(typeof(T));
            // The string is re-encoded as UTF-8 and read through an XmlReader, so it must hold XML
            // for type T or Deserialize throws.
            using (Stream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlString)))
            using (XmlReader xmlReader = XmlReader.Create(stream))
            {
                var obj = mySerializer.Deserialize(xmlReader);
                result = (T)obj;
            }

            return result;
        }


        public static void SaveToFile<T>(T obj, string fileName)
        {
            // CreateFile replaces an existing file of the same name, so each save writes the whole
            // object afresh.
            using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = file.CreateFile(fileName))
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(T));
                mySerializer.Serialize(stream, obj);
            }
        }

        public static T LoadFromFile<T>(string fileName)
        {
            T result = default(T);

            // FileMode.Open requires an existing file; a missing one makes the call throw instead
            // of returning default(T).
            using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = file.OpenFile(fileName, System.IO.FileMode.Open))
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(T));
                result = (T)mySerializer.Deserialize(stream);
            }

            return result;
        }

        public static string DateTimeFileName
        {
            // Local time to the second, as 14 digits in 24-hour form, so two calls within the same
            // second return the same name.
            get { return DateTime.Now.ToString(@"yyyyMMddHHmmss"); }
        }
    }
}
