/*
 * Changes the PIN of the account in AuthSession.Email. ChangePin_Clicked checks that both entries
 * hold four characters, then runs AuthWebService.ChangePin through AuthLoadingPopup.Ask, handing
 * it a wrong-PIN text and a callback that empties the current PIN entry. A null result ends the
 * handler; otherwise a success alert is pushed, and its Disappearing handler pops this page.
 */
using System;
using PinAuthentication.Models;
using PinAuthentication.Service.WebService;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PinAuthentication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePinPage : ContentPage
    {
        public ChangePinPage()
        {
            InitializeComponent();
        }

        private async void ChangePin_Clicked(object sender, EventArgs e)
        {
            // Only the length is checked here, so any four characters pass on to the service.
            if (CurrentPin.EntryText.Length != 4 || NewPin.EntryText.Length != 4)
            {
                await AuthAlertPopup.Show(Navigation, Title, "Please enter your current and your new 4-digit PIN");
                return;
            }
            LoginDetails result = await AuthLoadingPopup.Ask(Navigation, Title, "Changing PIN...", AuthWebService.ChangePin(AuthSession.Email, CurrentPin.EntryText, NewPin.EntryText), "The current PIN is wrong", () => CurrentPin.EntryText = "");
            if (result != null)
            {
                // The page leaves once the alert is closed: the page below may clear popups left
                // on the stack when it appears.
                var alert = new AuthAlertPopup(Title, null, "Your PIN is changed", null, "OK", 0, true);
                alert.Disappearing += async (s, a) => await Navigation.PopAsync();
                await Navigation.PushPopupAsync(alert);
            }
        }
    }
}
