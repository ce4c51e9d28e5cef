using Android.Content;

using Xamarin.Forms;

using ZENSANIA.DependencyServices;

namespace ZENSANIA.Droid.DependencyImpl
{
    public class DeviceRegister : IDeviceRegister
    {
        ISharedPreferences PrefIsAlreadyRegistered;
        ISharedPreferencesEditor PrefSetAlreadyRegistered;

        public DeviceRegister()
        {
        }

        public bool GetDeviceRegister()
        {
            return PrefIsAlreadyRegistered.GetBoolean("IsAlreadyRegistered", false);
        }

        public void SetDeviceRegister()
        {
            PrefSetAlreadyRegistered.PutBoolean("IsAlreadyRegistered", true);
        }
    }
}
