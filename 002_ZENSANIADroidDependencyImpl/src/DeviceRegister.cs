/*
 * Keeps a one-time "already registered" flag in private shared preferences. GetDeviceRegister
 * returns false until SetDeviceRegister has run once, and true after that, even across restarts.
 */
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
            PrefIsAlreadyRegistered = Forms.Context.GetSharedPreferences("DeviceRegister", FileCreationMode.Private);
            // One editor is created at construction and reused by every SetDeviceRegister call.
            PrefSetAlreadyRegistered = PrefIsAlreadyRegistered.Edit();
        }

        public bool GetDeviceRegister()
        {
            return PrefIsAlreadyRegistered.GetBoolean("IsAlreadyRegistered", false);
        }

        public void SetDeviceRegister()
        {
            PrefSetAlreadyRegistered.PutBoolean("IsAlreadyRegistered", true).Apply();
        }
    }
}
