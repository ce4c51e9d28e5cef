// Stand-in for the Android API (Mono.Android), which only exists on a device: the members that the
// Android heads call. The device's state (installed packages, shared preferences, storage) is kept
// in files under data/ beside the program; what the device would show the user it prints as one
// line "[device] ...". The app's own package name and version come from its AndroidManifest.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Newtonsoft.Json;

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}

namespace Android.Telephony
{
    /// <summary>Only here so that the namespace exists; nothing of it is called.</summary>
    internal static class Placeholder
    {
    }
}

namespace Android.OS
{
    public sealed class Bundle
    {
    }

    public interface IBinder
    {
    }

    public enum BuildVersionCodes
    {
        N = 24,
        P = 28,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always P (28) in this stub; on Android it is the device's own API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>The device's shared storage, with its Download folder.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var root = Path.Combine(Device.Folder, "sdcard");
                Directory.CreateDirectory(Path.Combine(root, DirectoryDownloads));
                return new Java.IO.File(root);
            }
        }
    }

    /// <summary>Where this stand-in keeps the device's state.</summary>
    internal static class Device
    {
        public static string Folder => Path.Combine(AppContext.BaseDirectory, "data");

        public static Dictionary<string, string> Load(string name)
        {
            var file = Path.Combine(Folder, name + ".json");
            return System.IO.File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        public static void Save(string name, Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Folder);
            System.IO.File.WriteAllText(Path.Combine(Folder, name + ".json"), JsonConvert.SerializeObject(values));
        }

        public static void Print(string line) => Console.WriteLine("[device] " + line);
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        internal string Text;
        internal string FilePath;

        public static Uri FromFile(Java.IO.File file) => new Uri { Text = "file://" + file.AbsolutePath, FilePath = file.AbsolutePath };

        public static Uri Parse(string text) => new Uri { Text = text };

        public override string ToString() => Text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        /// <summary>
        /// Always true; a switched-off network shows only as a null ActiveNetworkInfo, while
        /// Android's NetworkInfo can also report not connected.
        /// </summary>
        public bool IsConnected => true;
    }

    /// <summary>The device's network: connected unless switched off (kept in data/network.json).</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>What the system broadcasts when the network comes or goes.</summary>
        public static event System.Action ConnectivityChanged;

        public NetworkInfo ActiveNetworkInfo =>
            Device.Load("network").TryGetValue("Connected", out var on) && !bool.Parse(on) ? null : new NetworkInfo();

        /// <summary>The network switched on or off, as from the quick settings.</summary>
        public static void SetConnected(bool connected)
        {
            Device.Save("network", new System.Collections.Generic.Dictionary<string, string> { ["Connected"] = connected.ToString() });
            Device.Print("network " + (connected ? "on" : "off"));
            ConnectivityChanged?.Invoke();
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
            => new Android.Net.Uri { Text = "content://" + authority + "/" + Path.GetFileName(file.AbsolutePath), FilePath = file.AbsolutePath };
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>The device's identifiers, made once and kept.</summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                var values = Device.Load("settings");
                if (!values.TryGetValue(name, out var value))
                {
                    // A missing name is made up as 16 hex characters and stored; Android's
                    // GetString returns null for a name it has no value for.
                    values[name] = value = Guid.NewGuid().ToString("N").Substring(0, 16);
                    Device.Save("settings", values);
                }
                return value;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags
    {
        Activities = 1,
    }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
    }

    /// <summary>The packages installed on the device.</summary>
    public class PackageManager
    {
        public class NameNotFoundException : System.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }

        internal static Dictionary<string, string> Installed()
        {
            var installed = Device.Load("packages");
            // The app's own package always counts as installed, with the manifest's version.
            installed[Android.Content.Context.Manifest.Package] = Android.Content.Context.Manifest.Version;
            return installed;
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == null || !Installed().TryGetValue(packageName, out var version))
                throw new NameNotFoundException(packageName);
            return new PackageInfo { VersionName = version };
        }

        public Android.Content.Intent GetLaunchIntentForPackage(string packageName)
            => packageName != null && Installed().ContainsKey(packageName) ? new Android.Content.Intent(Android.Content.Intent.ActionMain) { Package = packageName } : null;
    }
}

namespace Android.Content
{
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public class ContentResolver
    {
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        void Apply();
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    /// <summary>Shared preferences kept in a file per name; an editor's changes are saved by Apply.</summary>
    sealed class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string name;
        readonly Dictionary<string, string> pending = new Dictionary<string, string>();

        public SharedPreferences(string name)
        {
            this.name = name;
        }

        string File => "prefs-" + name;

        public bool GetBoolean(string key, bool defValue) => Device.Load(File).TryGetValue(key, out var value) ? bool.Parse(value) : defValue;

        public ISharedPreferencesEditor Edit() => new SharedPreferences(name);

        public ISharedPreferencesEditor PutBoolean(string key, bool value)
        {
            pending[key] = value.ToString();
            return this;
        }

        public void Apply()
        {
            var values = Device.Load(File);
            foreach (var pair in pending)
                values[pair.Key] = pair.Value;
            Device.Save(File, values);
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionInstallPackage = "android.intent.action.INSTALL_PACKAGE";
        public const string ActionDelete = "android.intent.action.DELETE";
        public const string ActionDial = "android.intent.action.DIAL";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public string Package { get; set; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        /// <summary>
        /// The flags are ignored and the intent returned unchanged; Android's SetFlags stores them
        /// on the intent.
        /// </summary>
        public Intent SetFlags(ActivityFlags flags) => this;

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }
    }

    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";

        static readonly Lazy<(string Package, string Version)> manifest = new Lazy<(string Package, string Version)>(() =>
        {
            var file = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            if (!System.IO.File.Exists(file))
                return ("app", "1.0");
            var root = XDocument.Load(file).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            return ((string)root.Attribute("package"), (string)root.Attribute(android + "versionName"));
        });

        /// <summary>The app's package name and version, from the AndroidManifest.xml beside the program, read once.</summary>
        internal static (string Package, string Version) Manifest => manifest.Value;

        /// <summary>
        /// Returns this context itself; on Android it is the application's context, not the
        /// activity.
        /// </summary>
        public Context ApplicationContext => this;

        public string PackageName => Manifest.Package;

        public PackageManager PackageManager { get; } = new PackageManager();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        public const string LocationService = "location";
        public const string ConnectivityService = "connectivity";

        public Java.Lang.Object GetSystemService(string name)
            => name == InputMethodService ? new Android.Views.InputMethods.InputMethodManager()
                : name == LocationService ? new Android.Locations.LocationManager()
                : name == ConnectivityService ? new Android.Net.ConnectivityManager() : (Java.Lang.Object)null;

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);

        /// <summary>
        /// The installer and the settings screens are activities over the app's: the app's pauses
        /// while they run and resumes once the user is back from them.
        /// </summary>
        void CoverApp()
        {
            if (this is Activity activity)
            {
                activity.OnPause();
                System.Threading.SynchronizationContext.Current?.Post(_ => activity.OnResume(), null);
            }
        }

        /// <summary>
        /// The system acting on an intent: the package installer installs the package file it is
        /// given, a launch intent starts the app, a delete intent removes the package, a dial intent
        /// opens the dialer, a settings intent the settings screen.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            var installed = Device.Load("packages");
            switch (intent.Action)
            {
                case Intent.ActionInstallPackage:
                case Intent.ActionView when intent.Type == "application/vnd.android.package-archive":
                    // Installs only from a file whose text holds at least five words, starting
                    // with the two checked here, taking the third as the package name and the
                    // fourth as its version; Android's installer reads an APK and asks the user.
                    var words = System.IO.File.Exists(intent.Data?.FilePath) ? System.IO.File.ReadAllText(intent.Data.FilePath).Split() : new string[0];
                    if (words.Length < 5 || words[0] != "stand-in" || words[1] != "package")
                    {
                        Device.Print("package installer: " + intent.Data + " is not a package");
                        return;
                    }
                    installed[words[2]] = words[3];
                    Device.Save("packages", installed);
                    Device.Print($"package installer: installed {words[2]} {words[3]}");
                    CoverApp();
                    return;
                case Intent.ActionDelete:
                    var package = intent.Data?.ToString().Replace("package:", "");
                    // Removes the package at once; Android first asks the user to confirm.
                    if (package != null && installed.Remove(package))
                        Device.Save("packages", installed);
                    Device.Print("package installer: uninstalled " + package);
                    return;
                case Intent.ActionMain:
                    Device.Print("started " + intent.Package);
                    return;
                case Intent.ActionDial:
                    Device.Print("dial " + intent.Data?.ToString().Replace("tel:", ""));
                    return;
                case Android.Provider.Settings.ActionLocationSourceSettings:
                case Android.Provider.Settings.ActionApplicationDetailsSettings:
                    Device.Print("settings: " + (intent.Action == Android.Provider.Settings.ActionLocationSourceSettings ? "location (gps on|off)" : "app details of " + intent.Data));
                    CoverApp();
                    return;
                default:
                    Device.Print("start activity " + intent.Action + " " + intent.Data);
                    return;
            }
        }
    }
}

namespace Android.Content.Res
{
    public class DisplayMetrics
    {
        /// <summary>
        /// Fixed values here; on Android they are the device's own screen size and density.
        /// </summary>
        public int WidthPixels => 1080;
        public int HeightPixels => 1920;
        public float Density => 3;
    }

    public class Resources
    {
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        /// <summary>
        /// Always null in this stub; on Android an attached view returns its window's token.
        /// </summary>
        public IBinder WindowToken => null;

        public void ClearFocus()
        {
        }
    }

    public class Window
    {
        public View DecorView { get; } = new View();
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            Device.Print("keyboard hidden");
            return true;
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;

    public class Activity : Context
    {
        /// <summary>
        /// Always null, while Android returns the focused view.
        /// </summary>
        public View CurrentFocus => null;

        public Window Window { get; } = new Window();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        /// <summary>
        /// The system asks the user in its permission dialog (shown by AskPermissions), keeps the
        /// answer and hands it to OnRequestPermissionsResult.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            // With the default AskPermissions the result is handed over before this call returns;
            // Android delivers OnRequestPermissionsResult later.
            AskPermissions(permissions, allowed =>
            {
                var states = Device.Load("permissions");
                foreach (var permission in permissions)
                    states[permission] = allowed ? "Granted" : "Denied";
                Device.Save("permissions", states);
                OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => allowed ? Permission.Granted : Permission.Denied).ToArray());
            });
        }

        /// <summary>The permission dialog; with no screen to show it on, the answer is no.</summary>
        protected virtual void AskPermissions(string[] permissions, System.Action<bool> answer) => answer(false);

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>Closes the app's activities, as leaving the app does.</summary>
        public virtual void FinishAffinity()
        {
            // Only prints; no OnPause or OnDestroy runs, whereas Android finishes the activities
            // through those callbacks.
            Device.Print("app closed");
        }
    }
}
