// Part of the Android API stand-in: the device's location (kept in data/location.json beside the
// program: Enabled, Latitude, Longitude; a fresh device is at Pune with location on), a geocoder
// that answers with the nearest place of the stand-in's own place table, and runtime permissions
// (kept in data/permissions.json), which the system asks the user for in a dialog.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Content.PM;

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Address : Java.Lang.Object
    {
        public string Locality { get; set; }
        public string CountryName { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        static Dictionary<string, string> State() => Android.OS.Device.Load("location");

        static bool Enabled(Dictionary<string, string> state) => !state.TryGetValue("Enabled", out var on) || bool.Parse(on);

        public bool IsProviderEnabled(string provider) => Enabled(State());

        public Location GetLastKnownLocation(string provider)
        {
            var state = State();
            double Read(string key, double fallback) => state.TryGetValue(key, out var v) ? double.Parse(v, CultureInfo.InvariantCulture) : fallback;
            return Enabled(state) ? new Location { Latitude = Read("Latitude", 18.5204), Longitude = Read("Longitude", 73.8567) } : null;
        }

        /// <summary>Location switched on or off, as from the quick settings.</summary>
        public static void SetEnabled(bool enabled)
        {
            var state = State();
            state["Enabled"] = enabled.ToString();
            Android.OS.Device.Save("location", state);
            Android.OS.Device.Print("location " + (enabled ? "on" : "off"));
        }
    }

    public class Geocoder : Java.Lang.Object
    {
        static readonly Address[] places =
        {
            new Address { Locality = "Pune", CountryName = "India", Latitude = 18.5204, Longitude = 73.8567 },
            new Address { Locality = "Mumbai", CountryName = "India", Latitude = 19.0760, Longitude = 72.8777 },
            new Address { Locality = "Bengaluru", CountryName = "India", Latitude = 12.9716, Longitude = 77.5946 },
            new Address { Locality = "Berlin", CountryName = "Germany", Latitude = 52.5200, Longitude = 13.4050 },
            new Address { Locality = "London", CountryName = "United Kingdom", Latitude = 51.5072, Longitude = -0.1276 },
            new Address { Locality = "New York", CountryName = "United States", Latitude = 40.7128, Longitude = -74.0060 },
        };

        public Geocoder(Context context)
        {
        }

        /// <summary>The places nearest to the position, the nearest first, with the position asked about.</summary>
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) =>
            places.OrderBy(p => Math.Pow(p.Latitude - latitude, 2) + Math.Pow((p.Longitude - longitude) * Math.Cos(latitude * Math.PI / 180), 2))
                .Take(maxResults)
                .Select(p => new Address { Locality = p.Locality, CountryName = p.CountryName, Latitude = latitude, Longitude = longitude })
                .ToList();
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Android.OS.Device.Load("permissions").TryGetValue(permission, out var state) && state == "Granted" ? Permission.Granted : Permission.Denied;
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>True once the user has refused the permission, until they allow it.</summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) =>
            Android.OS.Device.Load("permissions").TryGetValue(permission, out var state) && state == "Denied";

        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) =>
            activity.RequestPermissions(permissions, requestCode);
    }
}
