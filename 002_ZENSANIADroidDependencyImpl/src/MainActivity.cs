/*
 * Starts the Android app. It initializes Xamarin.Forms, stores device values on App and in
 * AdvertisingId, registers the platform services, and then loads the shared App.
 */
using Android.OS;
using PinAuthentication.DependencyServices;
using PinAuthentication.Service.Provider;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ZENSANIA.DependencyImpl;
using ZENSANIA.DependencyServices;
using ZENSANIA.Droid.DependencyImpl;

namespace ZENSANIA.Droid
{
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// The device identifier handed to the sign-in library by DeviceServiceAndroid.
        /// </summary>
        public static string AdvertisingId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);

            // The stored value is the device's Settings.Secure Android ID.
            AdvertisingId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            // Pixels divided by density give device-independent units, cut to a whole number: 1080
            // pixels at density 2.625 give 411.
            App.ScreenWidth = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);
            App.ScreenHeight = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
            App.AppVersionName = PackageManager.GetPackageInfo(PackageName, 0).VersionName;

            // Fully qualified interface names pick one interface by namespace among the imported
            // ones.
            DependencyService.Register<PinAuthentication.DependencyServices.IAuthNavigation, AuthNavigation>();
            DependencyService.Register<IDownloader, AndroidDownloader>();
            DependencyService.Register<IDeviceRegister, DeviceRegister>();
            DependencyService.Register<IAuthDeviceService, DeviceServiceAndroid>();
            DependencyService.Register<ZENSANIA.DependencyServices.IKeyboardHelper, DroidKeyboardHelper>();
            DependencyService.Register<IAuthAppClose, AuthAppClose>();
            DependencyService.Register<IAppCheckInstalled, AppCheckInstalled>();

            // Every service is registered before LoadApplication, so the shared App can resolve
            // them as it starts.
            LoadApplication(new App());
        }
    }
}
