/*
 * Second step of registration: checks the code sent to AuthSession.PendingEmail. The header text
 * is built once in the constructor, so PendingEmail must already be set when the page is made, as
 * EmailRegistrationPage does. A six-character code goes to AuthWebService.VerifyOtp; on a non-null
 * result its token becomes AuthSession.RegistrationToken for SetPinPage, which opens next.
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
    public partial class SetOtpPage : ContentPage
    {
        readonly bool isNavFromMainPage;

        public SetOtpPage(bool isNavFromMainPage)
        {
            InitializeComponent();
            this.isNavFromMainPage = isNavFromMainPage;
            SentTo.Text = "Enter the 6-digit code sent to " + AuthSession.PendingEmail;
        }

        private async void Verify_Clicked(object sender, EventArgs e)
        {
            string otp = Otp.EntryText;
            if (otp.Length != 6)
            {
                await AuthAlertPopup.Show(Navigation, Title, "Please enter the 6-digit code");
                return;
            }
            LoginDetails result = await AuthLoadingPopup.Ask(Navigation, Title, "Checking code...", AuthWebService.VerifyOtp(AuthSession.PendingEmail, otp), "Invalid code", () => Otp.EntryText = "");
            if (result != null)
            {
                AuthSession.RegistrationToken = result.Token;
                DependencyService.Get<IAuthNavigation>().NavigateToPage("SetPinPage", isNavFromMainPage);
            }
        }
    }
}
