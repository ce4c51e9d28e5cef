/*
 * Answers the shared app's questions about other packages on the device through the Android
 * package manager: whether one is installed, its version, and launching or uninstalling it.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Xamarin.Forms;
using ZENSANIA.DependencyServices;

namespace ZENSANIA.Droid.DependencyImpl
{
    /// <summary>
    /// Installed apps as the device's package manager knows them.
    /// </summary>
    public class AppCheckInstalled : IAppCheckInstalled
    {
        public bool IsAppInstalled(string PackageName)
        {
            try
            {
                // GetPackageInfo throws NameNotFoundException for an unknown package, which is how
                // absence is detected; the returned info is discarded.
                Forms.Context.PackageManager.GetPackageInfo(PackageName, PackageInfoFlags.Activities);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        public void OpenApp(string PackageName)
        {
            Intent intent = Forms.Context.PackageManager.GetLaunchIntentForPackage(PackageName);
            // The launch intent is null when the package is absent or has no launcher activity,
            // and then nothing opens.
            if (intent != null)
            {
                Forms.Context.StartActivity(intent);
            }
        }

        public Task<bool> UninstallApp(string PackageName)
        {
            Forms.Context.StartActivity(new Intent(Intent.ActionDelete, Android.Net.Uri.Parse("package:" + PackageName)));
            return Task.FromResult(!IsAppInstalled(PackageName));
        }

        public string AppVersion(string PackageName)
        {
            // An absent package gives null instead of a version name.
            return IsAppInstalled(PackageName) ? Forms.Context.PackageManager.GetPackageInfo(PackageName, PackageInfoFlags.Activities).VersionName : null;
        }
    }
}
