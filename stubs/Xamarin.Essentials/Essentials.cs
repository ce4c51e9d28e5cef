// Stand-in for the device side of Xamarin.Essentials: the served package's netstandard build throws
// for these on a machine that is no phone. The Android heads and the tests run with this assembly in
// its place, as a device build would swap in its own. Only the members the apps call.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>The app's key/value settings, kept in a file beside the app as a device keeps them.</summary>
    public static class Preferences
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "data", "preferences.json");

        static Dictionary<string, string> Load()
        {
            return File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(values));
        }

        public static string Get(string key, string defaultValue)
        {
            return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            var values = Load();
            values[key] = value;
            Save(values);
        }

        public static void Remove(string key)
        {
            var values = Load();
            if (values.Remove(key))
                Save(values);
        }
    }
}
