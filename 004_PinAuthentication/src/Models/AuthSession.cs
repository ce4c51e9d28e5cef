using System.Threading.Tasks;
using PinAuthentication.Service.Provider;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PinAuthentication.Models
{
    /// <summary>
    /// What the sign-in pages hand on to each other: the address being registered, the token the
    /// one-time code gave, and the address whose PIN is set on this device (kept across starts).
    /// </summary>
    internal static class AuthSession
    {
        const string EmailKey = "PinAuthentication.Email";

        internal static string PendingEmail { get; set; }

        internal static string RegistrationToken { get; set; }

        internal static string Email
        {
            get { return Preferences.Get(EmailKey, null); }
            set { Preferences.Set(EmailKey, value); }
        }

        /// <summary>
        /// Asks the platform for the device identifier, once, where the app provides one.
        /// </summary>
        internal static async Task LearnDeviceId()
        {
            var deviceService = DependencyService.Get<IAuthDeviceService>();
            if (PinDataModel.DeviceId == null && deviceService != null)
            {
                PinDataModel.DeviceId = await deviceService.GetIdentifier();
            }
        }
    }
}
