/*
 * Supplies MainActivity.AdvertisingId as the device identifier, read only after a one-second wait.
 */
using PinAuthentication.Service.Provider;
using System.Threading.Tasks;

namespace ZENSANIA.Droid.DependencyImpl
{
    public class DeviceServiceAndroid : IAuthDeviceService
    {
        public async Task<string> GetIdentifier()
        {
            await Task.Delay(1000);
            return MainActivity.AdvertisingId;
        }
    }
}
