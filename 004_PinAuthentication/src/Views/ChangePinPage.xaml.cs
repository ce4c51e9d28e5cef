using System;
using PinAuthentication.Models;
using PinAuthentication.Service.WebService;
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
            if (CurrentPin.EntryText.Length != 4 || NewPin.EntryText.Length != 4)
            {
                await AuthAlertPopup.Show(Navigation, Title, "Please enter your current and your new 4-digit PIN");
                return;
            }
            LoginDetails result = await AuthLoadingPopup.Ask(Navigation, Title, "Changing PIN...", AuthWebService.ChangePin(AuthSession.Email, CurrentPin.EntryText, NewPin.EntryText), "The current PIN is wrong", () => CurrentPin.EntryText = "");
            if (result != null)
            {
                await Navigation.PopAsync();
                await AuthAlertPopup.Show(Navigation, Title, "Your PIN is changed");
            }
        }
    }
}
