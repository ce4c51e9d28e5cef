/*
 * Sign-in with the PIN set on this device, and the way into registration or the generic login.
 * Each time the page appears it awaits AuthSession.LearnDeviceId. SignIn_Clicked needs four
 * characters and a stored AuthSession.Email, which SetPinPage stores when a registration finishes;
 * it then runs AuthWebService.PinLogin through AuthLoadingPopup.Ask and, on a non-null result,
 * marks PinDataModel as a non-generic, authorized session and hands the token to the registered
 * IAuthNavigation.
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
    public partial class MainPinPage : ContentPage
    {
        readonly bool isNavFromMainPage;

        /// <summary>
        /// Sign-in with the PIN set on this device. isNavFromMainPage is handed on to the pages
        /// this one opens.
        /// </summary>
        public MainPinPage(bool isNavFromMainPage)
        {
            InitializeComponent();
            this.isNavFromMainPage = isNavFromMainPage;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await AuthSession.LearnDeviceId();
        }

        private async void SignIn_Clicked(object sender, EventArgs e)
        {
            string pin = Pin.EntryText;
            if (pin.Length != 4)
            {
                await AuthAlertPopup.Show(Navigation, Title, "Please enter your 4-digit PIN");
                return;
            }
            // Checked after the PIN length, so on a device with no PIN set a short entry still
            // gets the length message first.
            string email = AuthSession.Email;
            if (string.IsNullOrEmpty(email))
            {
                await AuthAlertPopup.Show(Navigation, Title, "No PIN is set on this device. Please register.");
                return;
            }
            LoginDetails result = await AuthLoadingPopup.Ask(Navigation, Title, "Signing in...", AuthWebService.PinLogin(email, pin), "Invalid PIN", () => Pin.EntryText = "");
            if (result != null)
            {
                PinDataModel.IsGenericLogin = false;
                PinDataModel.IsAuthorized = true;
                DependencyService.Get<IAuthNavigation>().NavigateToHomePage(result.Token, false);
            }
        }

        /// <summary>
        /// Both taps only ask IAuthNavigation for a page by name and pass isNavFromMainPage on.
        /// </summary>
        private void Register_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IAuthNavigation>().NavigateToPage("EmailRegistrationPage", isNavFromMainPage);
        }

        private void Login_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IAuthNavigation>().NavigateToPage("LoginPage", isNavFromMainPage);
        }
    }
}
