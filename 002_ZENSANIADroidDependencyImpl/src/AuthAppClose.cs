using Android.App;
using PinAuthentication.DependencyServices;
using Xamarin.Forms;

namespace ZENSANIA.Droid.DependencyImpl
{
    public class AuthAppClose : IAuthAppClose
    {
        /// <summary>
        /// Closes every activity of the app.
        /// </summary>
        public void CloseApp()
        {
            (Forms.Context as Activity)?.FinishAffinity();
        }
    }
}
