namespace PinAuthentication.Models
{
    /// <summary>
    /// Sign-in state shared by the library and the apps that use it.
    /// </summary>
    public static class PinDataModel
    {
        public static int ScreenWidth { get; set; }
        public static int ScreenHeight { get; set; }

        /// <summary>
        /// The device identifier from IAuthDeviceService, learnt when a PIN page opens.
        /// </summary>
        public static string DeviceId { get; set; }

        /// <summary>
        /// Passphrase for Cryptography.OpenSSLEncrypt of the device data an app registers.
        /// </summary>
        public static string PublicKey { get; set; }

        /// <summary>
        /// False once a service answers 401; true again after the next sign-in.
        /// </summary>
        public static bool IsAuthorized { get; set; }

        /// <summary>
        /// True when the user signed in with user name and password rather than the PIN.
        /// </summary>
        public static bool IsGenericLogin { get; set; }

        public static bool IsSessionExpired { get; set; }
    }
}
