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
    }
}
