/*
 * Generic sign-in with user name and password. Each time the page appears it awaits
 * AuthSession.LearnDeviceId. Login_Clicked runs AuthWebService.Login through AuthLoadingPopup.Ask
 * and, on a non-null result, marks PinDataModel as a generic, authorized session and hands the
 * token to IAuthNavigation.NavigateToHomePage with isGenericLogin true.
 */
using System;
using PinAuthentication.DependencyServices;
using PinAuthentication.Models;
using PinAuthentication.Service.WebService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PinAuthentication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Sign-in with user name and password (the generic login).
        /// </summary>
        public LoginPage(bool isNavFromMainPage = false)
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await AuthSession.LearnDeviceId();
        }

        private async void Login_Clicked(object sender, EventArgs e)
        {
            // The user name must be non-blank and is trimmed before sending, but the password only
            // needs to be non-empty and is sent as typed, so a password of spaces is accepted.
            if (string.IsNullOrWhiteSpace(UserName.Text) || string.IsNullOrEmpty(Password.Text))
            {
                await AuthAlertPopup.Show(Navigation, Title, "Please enter your user name and password");
                return;
            }
            LoginDetails result = await AuthLoadingPopup.Ask(Navigation, Title, "Signing in...", AuthWebService.Login(UserName.Text.Trim(), Password.Text), "Invalid user name or password", () => Password.Text = "");
            if (result != null)
            {
                PinDataModel.IsGenericLogin = true;
                PinDataModel.IsAuthorized = true;
                // Also clears IsSessionExpired, which the PIN sign-in in MainPinPage leaves as it
                // is.
                PinDataModel.IsSessionExpired = false;
                DependencyService.Get<IAuthNavigation>().NavigateToHomePage(result.Token, true);
            }
        }
    }
}
