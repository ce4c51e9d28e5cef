/*
 * Holds the app-wide state as static properties, so every page and view model reads and writes one
 * shared value with no instance to pass around: the session token and id, the login, dialing,
 * sleep and location-fetch flags, the last coordinates, the home page's view model and the cached
 * office, time zone and city lists.
 */
using System.Collections.Generic;
using HelpDesk.Model.ServiceModel;
using HelpDesk.Views;

namespace HelpDesk.Model
{
    /// <summary>
    /// The app's shared state: the session, the device's position and the lists the pages share.
    /// </summary>
    public class DataModel
    {
        public static string Token { get; set; }
        public static string SessionId { get; set; }
        public static bool IsGenericLogin { get; set; }
        public static bool IsLoggedIn { get; set; }
        /// <summary>
        /// Starts true, as does GpsPreviousState; every other flag here starts false.
        /// </summary>
        public static bool IsSSLRequired { get; set; } = true;
        public static bool IsDialClicked { get; set; }
        public static bool IsSleepMode { get; set; }
        public static bool GpsPreviousState { get; set; } = true;
        public static bool IsBusyFetchingLocation { get; set; }

        public static HomePageViewModel HomePageDataModel { get; set; }

        public static double Latitude { get; set; }
        public static double Longitude { get; set; }

        public static List<OfficeAddress> NearbyOfficeList { get; set; }
        public static List<CountryTimeZone> TimeZoneMasterList { get; set; }
        public static List<string> CityMasterList { get; set; }
        public static GoogleTimeZoneResponse timeZoneResponse { get; set; }
        public static string empContactResponse { get; set; }
    }
}
