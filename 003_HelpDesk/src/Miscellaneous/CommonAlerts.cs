using System.Linq;
using System.Threading.Tasks;
using HelpDesk.Views;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace HelpDesk.Miscellaneous
{
    /// <summary>
    /// The app's alert and loading popups, pushed on the main page. An alert without its button
    /// is popped by the caller.
    /// </summary>
    public static class CommonAlerts
    {
        static INavigation Navigation => Application.Current.MainPage.Navigation;

        public static Task ShowAlert(string title, string image = null, string message = null, string message2 = null, string buttonText = "OK", int page = 0, bool isButtonVisible = true)
        {
            return Navigation.PushPopupAsync(new AlertPopup(title, image, message, message2, string.IsNullOrEmpty(buttonText) ? "OK" : buttonText, page, isButtonVisible));
        }

        public static Task ShowLoadingPopup(string message)
        {
            return Navigation.PushPopupAsync(new LoadingPopup(null, message));
        }

        /// <summary>Pops the loading popup if it is the top one.</summary>
        public static async Task HideLodingPopup()
        {
            if (PopupNavigation.Instance.PopupStack.LastOrDefault() is LoadingPopup)
            {
                await Navigation.PopPopupAsync();
            }
        }
    }
}
