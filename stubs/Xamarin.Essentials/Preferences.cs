// Stand-in for Xamarin.Essentials: Preferences, the app's key/value settings, kept in a JSON file in the phone's data folder.
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Android.App;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Typed values under keys, kept in preferences.json in the phone's data folder so that they
    /// outlive the app (as Android's shared preferences do).
    /// </summary>
    public static class Preferences
    {
        private static readonly object m_Lock = new object();
        private static string m_File;
        private static JsonObject m_Values;

        /// <summary>
        /// The number under the key, or defaultValue when the key is not set.
        /// </summary>
        public static int Get(string key, int defaultValue) => Read(key, defaultValue);

        /// <summary>
        /// The flag under the key, or defaultValue when the key is not set.
        /// </summary>
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);

        /// <summary>
        /// The text under the key, or defaultValue when the key is not set.
        /// </summary>
        public static string Get(string key, string defaultValue) => Read(key, defaultValue);

        /// <summary>
        /// Keeps the number under the key.
        /// </summary>
        public static void Set(string key, int value) => Write(key, JsonValue.Create(value));

        /// <summary>
        /// Keeps the flag under the key.
        /// </summary>
        public static void Set(string key, bool value) => Write(key, JsonValue.Create(value));

        /// <summary>
        /// Keeps the text under the key; null removes the key.
        /// </summary>
        public static void Set(string key, string value) => Write(key, value == null ? null : JsonValue.Create(value));

        private static T Read<T>(string key, T defaultValue)
        {
            lock (m_Lock)
            {
                return Values().TryGetPropertyValue(key, out JsonNode node) ? node.GetValue<T>() : defaultValue;
            }
        }

        private static void Write(string key, JsonNode value)
        {
            lock (m_Lock)
            {
                JsonObject values = Values();
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }

                Directory.CreateDirectory(PhoneSystem.DataDirectory);
                File.WriteAllText(m_File, values.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            }
        }

        /// <summary>
        /// The values of the phone's data folder, read from its file the first time.
        /// </summary>
        private static JsonObject Values()
        {
            string file = Path.Combine(PhoneSystem.DataDirectory, "preferences.json");
            if (file != m_File)
            {
                m_File = file;
                m_Values = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
            }

            return m_Values;
        }
    }
}
