using System.Threading.Tasks;
using PinAuthentication.Service.Provider;
using Xamarin.Forms;

namespace HelpDesk.Droid.DependencyImpl
{
    /// <summary>The device identifier the sign-in library sends: the device's Android ID.</summary>
    public class DeviceServiceAndroid : IAuthDeviceService
    {
        public Task<string> GetIdentifier()
        {
            return Task.FromResult(Android.Provider.Settings.Secure.GetString(Forms.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId));
        }
    }
}
