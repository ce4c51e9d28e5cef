namespace ZENSANIA.Service.WebService
{
    /// <summary>
    /// Addresses and credentials of the services the app calls.
    /// </summary>
    public static class ServiceConstants
    {
        public static string ZENSANIA_BASE_URL = "http://localhost:5080/ZENSANIAService";

        public static string PIN_AUTH_BASE_URL = "http://localhost:5080/PinAuthService";

        /// <summary>
        /// The catalogue service's Basic-auth user and password.
        /// </summary>
        public static string ServiceZENSANIAUsername = "zensania.app";
        public static string ServiceZensaNiaPassword = "catalogue-standin";

        /// <summary>
        /// True while a call goes to the catalogue service: RestApiClient then uses its base
        /// address and sends its Basic credentials.
        /// </summary>
        public static bool IsZENSANIAService { get; set; }

        /// <summary>
        /// Set when a notification names an app; the landing page then reloads its lists.
        /// </summary>
        public static string NotificationAppID { get; set; }
    }
}
