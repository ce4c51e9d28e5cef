namespace HelpDesk.Service.WebService
{
    /// <summary>
    /// Base addresses of the services the app calls; on this machine the stand-in servers
    /// (see the README).
    /// </summary>
    public static class ServiceConstants
    {
        public static string WEBSERVER_BASE_URL = "http://localhost:5080/HelpDeskService";
        public static string SESSION_BASE_URL = "http://localhost:5080/SessionService";
        public static string ZENSANIA_BASE_URL_Prod = "http://localhost:5080/ZENSANIAService";
        /// <summary>The web time-zone API.</summary>
        public static string TIME_ZONE_BASE_URL = "http://localhost:5080";
    }
}
