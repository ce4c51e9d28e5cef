/*
 * Opens Android settings screens for the shared app: the location settings, and this app's own
 * details page.
 */
using Android.Content;
using HelpDesk.DependencyServices;
using Xamarin.Forms;

namespace HelpDesk.Droid.DependencyImpl
{
    /// <summary>The system's location settings and the app's own settings page.</summary>
    public class LocationAndroid : ILocation
    {
        public void EnableLocation()
        {
            Forms.Context.StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
        }

        public void OpenSetting()
        {
            // The "package:" URI names this app, so its own settings page opens.
            Forms.Context.StartActivity(new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + Forms.Context.PackageName)));
        }
    }
}
