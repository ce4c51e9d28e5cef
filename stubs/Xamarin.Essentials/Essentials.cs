// Stand-in for the device side of Xamarin.Essentials: the served package's netstandard build throws
// for these on a machine that is no phone. The Android heads and the tests run with this assembly in
// its place, as a device build would swap in its own. Only the members the apps call; the device's
// own state comes from the Android stand-in (Mono.Android).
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

    /// <summary>The app's own folders on the device, beside the program.</summary>
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var folder = Path.Combine(AppContext.BaseDirectory, "data", "files");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }

    /// <summary>The installed version of the app, as the device's package manager knows it.</summary>
    public static class VersionTracking
    {
        static string Installed()
        {
            var context = new Android.Content.Context();
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }

        public static string CurrentVersion => Installed();

        public static string CurrentBuild => Installed();
    }

    public enum AppTheme
    {
        Unspecified,
        Light,
        Dark,
    }

    public static class AppInfo
    {
        /// <summary>The device's theme: light.</summary>
        public static AppTheme RequestedTheme => AppTheme.Light;
    }
}
