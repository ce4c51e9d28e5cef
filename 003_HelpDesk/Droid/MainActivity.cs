/*
 * Starts the help-desk Android app. It initializes Forms and the current-activity plugin, stores
 * screen size and version on App, registers the platform services and then loads App. Permission
 * results are passed on to the permissions plugin.
 */
using Android.Content.PM;
using Android.OS;
using HelpDesk.DependencyImpl;
using HelpDesk.DependencyServices;
using HelpDesk.Droid.DependencyImpl;
using PinAuthentication.DependencyServices;
using PinAuthentication.Service.Provider;
using Plugin.CurrentActivity;
using Plugin.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ZENSANIA.Droid.DependencyImpl;

namespace HelpDesk.Droid
{
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);
            // The current-activity plugin gets the activity and its saved state before any other
            // plugin looks it up.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            // Pixels divided by density, truncated to whole device-independent units: 1080 pixels
            // at density 2.625 give 411.
            App.ScreenWidth = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);
            App.ScreenHeight = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
            App.AppVersionName = PackageManager.GetPackageInfo(PackageName, 0).VersionName;

            // Services are registered before LoadApplication so App can resolve them as it starts.
            DependencyService.Register<IAuthNavigation, AuthNavigation>();
            DependencyService.Register<ILocation, LocationAndroid>();
            DependencyService.Register<IDialer, DialerAndroid>();
            DependencyService.Register<IDownloader, DownloaderAndroid>();
            DependencyService.Register<IAuthAppClose, AuthAppClose>();
            DependencyService.Register<IAuthDeviceService, DeviceServiceAndroid>();

            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Forwarding the result lets the permissions plugin complete its pending request.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
