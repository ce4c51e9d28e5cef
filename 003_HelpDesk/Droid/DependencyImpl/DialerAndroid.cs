using Android.Content;
using HelpDesk.DependencyServices;
using HelpDesk.Model;
using Xamarin.Forms;

namespace HelpDesk.Droid.DependencyImpl
{
    /// <summary>Opens the phone's dialer with the number.</summary>
    public class DialerAndroid : IDialer
    {
        public bool Dial(string number)
        {
            // Coming back from the dialer is no new session (App.OnResume).
            DataModel.IsDialClicked = true;
            Forms.Context.StartActivity(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + number)));
            return true;
        }
    }
}
