// Stand-ins for the location plug-ins that are not served here (Xam.Plugin.Geolocator,
// Plugin.Permissions, Plugin.CurrentActivity): only the members the apps call, each handing on to
// the Android API as the plug-ins do on a device (here the device stand-in, Mono.Android).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Locations;
using Address = Plugin.Geolocator.Abstractions.Address;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Plugin.CurrentActivity;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Activity Activity { get; set; }

        /// <summary>
        /// Only stores the activity it is given. The plug-in also follows later activities through
        /// the application's lifecycle callbacks, but here Activity stays this one until Init is
        /// called again.
        /// </summary>
        public void Init(Activity activity, Android.OS.Bundle bundle) => Activity = activity;
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Address
    {
        public string Locality { get; set; }
        public string CountryName { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GeolocationException : Exception
    {
        public GeolocationException(string message) : base(message)
        {
        }
    }

    public interface IGeolocator
    {
        bool IsGeolocationEnabled { get; }
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
        Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new AndroidGeolocator();

        sealed class AndroidGeolocator : IGeolocator
        {
            static LocationManager Manager => (LocationManager)CrossCurrentActivity.Current.Activity.GetSystemService(Android.Content.Context.LocationService);

            public bool IsGeolocationEnabled => Manager.IsProviderEnabled(LocationManager.GpsProvider);

            public double DesiredAccuracy { get; set; } = 100;

            /// <summary>
            /// The timeout and DesiredAccuracy are ignored, and the last known GPS fix is returned
            /// at once. The plug-in instead waits for a fresh fix from the device.
            /// </summary>
            public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
            {
                if (ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, Android.Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted)
                    throw new GeolocationException("Unauthorized: the location permission is not granted");
                var location = Manager.GetLastKnownLocation(LocationManager.GpsProvider)
                    ?? throw new GeolocationException("PositionUnavailable: location is off");
                return Task.FromResult(new Position(location.Latitude, location.Longitude));
            }

            public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null)
            {
                var found = new Android.Locations.Geocoder(CrossCurrentActivity.Current.Activity).GetFromLocation(position.Latitude, position.Longitude, 5);
                return Task.FromResult(found.Select(a => new Address { Locality = a.Locality, CountryName = a.CountryName, Latitude = a.Latitude, Longitude = a.Longitude }));
            }
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Location,
        Storage,
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown,
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        int nextCode = 100;
        readonly Dictionary<int, (Permission[] Asked, TaskCompletionSource<Dictionary<Permission, PermissionStatus>> Done)> pending =
            new Dictionary<int, (Permission[], TaskCompletionSource<Dictionary<Permission, PermissionStatus>>)>();

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>
        /// Each permission maps to a single Android name here. The plug-in asks for both the coarse
        /// and the fine location permissions, and for both the read and the write storage
        /// permissions.
        /// </summary>
        static string AndroidName(Permission permission) =>
            permission == Permission.Location ? Android.Manifest.Permission.AccessFineLocation : Android.Manifest.Permission.WriteExternalStorage;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.Activity, AndroidName(permission)) == Android.Content.PM.Permission.Granted
                ? PermissionStatus.Granted : PermissionStatus.Denied);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) =>
            Task.FromResult(ActivityCompat.ShouldShowRequestPermissionRationale(CrossCurrentActivity.Current.Activity, AndroidName(permission)));

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var code = nextCode++;
            var done = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
            pending[code] = (permissions, done);
            ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, permissions.Select(AndroidName).ToArray(), code);
            return done.Task;
        }

        /// <summary>The activity hands the system's answer on here, from its OnRequestPermissionsResult.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (!pending.TryGetValue(requestCode, out var request))
                return;
            pending.Remove(requestCode);
            request.Done.SetResult(request.Asked.ToDictionary(p => p, p =>
                grantResults[Array.IndexOf(permissions, AndroidName(p))] == Android.Content.PM.Permission.Granted ? PermissionStatus.Granted : PermissionStatus.Denied));
        }
    }

    public static class CrossPermissions
    {
        public static PermissionsImplementation Current => PermissionsImplementation.Current;
    }
}
