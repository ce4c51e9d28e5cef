// Stand-ins for plug-in packages that are not served here (Xam.Plugin.Connectivity,
// Xam.Plugins.Settings, Microsoft.AppCenter, modernhttpclient): only the members the apps call,
// each handing on to the framework, Xamarin.Essentials or the device stand-in (Mono.Android),
// which do the work.
using System;
using System.Collections.Generic;
using System.Net.Http;
using Plugin.Connectivity.Abstractions;
using Plugin.Settings.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public interface IConnectivity
    {
        bool IsConnected { get; }
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new NetworkConnectivity();

        /// <summary>The device's network state, as its connectivity service reports it.</summary>
        sealed class NetworkConnectivity : IConnectivity
        {
            public NetworkConnectivity()
            {
                Android.Net.ConnectivityManager.ConnectivityChanged += () =>
                    ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = IsConnected });
            }

            public bool IsConnected => new Android.Net.ConnectivityManager().ActiveNetworkInfo?.IsConnected == true;

            public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
        }
    }
}

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new PreferenceSettings();

        /// <summary>Settings kept in the app's preferences.</summary>
        sealed class PreferenceSettings : ISettings
        {
            public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
                => Xamarin.Essentials.Preferences.Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, string value, string fileName = null)
            {
                Xamarin.Essentials.Preferences.Set(key, value);
                return true;
            }
        }
    }
}

namespace Microsoft.AppCenter
{
    /// <summary>The crash and usage reporting service: a plain stand-in that writes what it is sent to standard error.</summary>
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
            => Console.Error.WriteLine("[appcenter] event " + name);
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
            => Console.Error.WriteLine("[appcenter] error " + exception);
    }
}

namespace ModernHttpClient
{
    /// <summary>The platform's HTTP handler; the framework's handler does the work here.</summary>
    public class NativeMessageHandler : HttpClientHandler
    {
        public NativeMessageHandler()
        {
        }

        public NativeMessageHandler(bool throwOnCaptiveNetwork, bool customSSLVerification)
        {
        }
    }
}
