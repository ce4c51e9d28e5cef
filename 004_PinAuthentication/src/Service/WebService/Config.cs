namespace PinAuthentication.Service.WebService
{
    public static class Config
    {
        /// <summary>
        /// Numbering starts at 1, so default(AppEnvironment), which is 0, matches no named
        /// environment.
        /// </summary>
        public enum AppEnvironment
        {
            Development = 1,
            UAT = 2,
            Production = 3
        }

        /// <summary>
        /// Base address of the sign-in service that the PIN pages call.
        /// </summary>
        public static string PIN_AUTH_BASE_URL = "http://localhost:5080/PinAuthService";
    }
}
