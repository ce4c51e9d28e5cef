// Stand-in for Xamarin.Forms' Android platform, which has no renderer on this machine:
// Forms.Init gives Xamarin.Forms its platform services, FormsAppCompatActivity.LoadApplication
// shows the app on the text screen (Screen.cs), and Launch plays Android starting an activity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            var loop = MainLoop.Current ?? new MainLoop();
            MainLoop.Current = loop;
            Device.PlatformServices = new HostPlatformServices(loop);
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
            DependencyService.Register<IDeserializer, HostDeserializer>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        /// <summary>The screen this activity shows, once LoadApplication has run.</summary>
        public Screen Screen { get; private set; }

        protected void LoadApplication(Application application)
        {
            Screen = new Screen(application, MainLoop.Current);
        }

        // As Xamarin.Forms' fragments do, the page shown disappears while another activity covers
        // this one and appears again when it is back.
        protected override void OnPause() => Screen?.CurrentPage?.SendDisappearing();

        protected override void OnResume() => Screen?.CurrentPage?.SendAppearing();

        /// <summary>The system's permission dialog, on the screen.</summary>
        protected override void AskPermissions(string[] permissions, Action<bool> answer) =>
            Screen.Ask("Permission", "Allow this app: " + string.Join(", ", permissions.Select(p => p.Replace("android.permission.", ""))) + "?", "Allow", "Deny", answer);

        public override void FinishAffinity()
        {
            base.FinishAffinity();
            Screen?.Close();
        }

        /// <summary>
        /// Plays Android starting the activity: OnCreate on the UI thread, then the user's touches as
        /// typed lines from the input, the screen printed after each.
        /// </summary>
        public static void Launch(FormsAppCompatActivity activity, TextReader input = null, TextWriter output = null)
        {
            input = input ?? Console.In;
            output = output ?? Console.Out;
            var screen = Start(activity);
            output.WriteLine(screen.Render());
            string line;
            while (!screen.Closed && (line = input.ReadLine()) != null)
            {
                var command = line.Split('#')[0].Trim();
                if (command.Length == 0)
                    continue;
                output.WriteLine("> " + command);
                output.WriteLine(screen.Do(command));
            }
        }

        /// <summary>Creates the activity as Android does and returns its screen.</summary>
        public static Screen Start(FormsAppCompatActivity activity)
        {
            MainLoop.Current = new MainLoop();
            activity.OnCreate(null);
            activity.Screen.Settle();
            return activity.Screen;
        }
    }

    sealed class HostPlatformServices : IPlatformServices
    {
        readonly MainLoop loop;

        public HostPlatformServices(MainLoop loop)
        {
            this.loop = loop;
        }

        public bool IsInvokeRequired => loop.IsInvokeRequired;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light; the real service follows the device's dark-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.BeginInvoke(action);

        public Ticker CreateTicker() => new HostTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Every view measures 100 by 20 whatever its content, where the real platform measures the
        /// Android view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => new SizeRequest(new Size(100, 20));

        /// <summary>
        /// Always fails where the real platform downloads the stream, so images from a URI never
        /// load.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            => Task.FromException<Stream>(new IOException("no image download on the text screen: " + uri));

        public IIsolatedStorageFile GetUserStoreForApplication() => new HostStorage();

        public void OpenUriAction(Uri uri) => Console.WriteLine("[device] open " + uri);

        public void QuitApplication() => Console.WriteLine("[device] app closed");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.BeginInvoke(() =>
            {
                if (!callback())
                    timer.Dispose();
                else
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
            }), null, interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>The app's private storage (the image cache), a folder beside the program.</summary>
    sealed class HostStorage : IIsolatedStorageFile
    {
        /// <summary>
        /// A folder beside the program instead of isolated storage, so files outlast the process
        /// and every run shares them.
        /// </summary>
        static string Full(string path) => Path.Combine(AppContext.BaseDirectory, "data", "store", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>No frames are drawn: every animation jumps to its end.</summary>
    sealed class HostTicker : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    /// <summary>
    /// Fixed sizes, where the real device info reads the display's metrics.
    /// </summary>
    sealed class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    sealed class HostSystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// Empty, where the real provider supplies the Device.Styles text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    sealed class HostDeserializer : IDeserializer
    {
        /// <summary>
        /// Kept only in this object's memory, where the real one writes the properties to storage
        /// so they survive a restart.
        /// </summary>
        IDictionary<string, object> properties = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult(properties);

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            this.properties = new Dictionary<string, object>(properties);
            return Task.CompletedTask;
        }
    }
}
