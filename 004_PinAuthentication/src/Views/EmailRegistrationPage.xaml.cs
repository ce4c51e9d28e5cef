/*
 * First step of registering a PIN. The address typed here goes to AuthWebService.RegisterEmail
 * through AuthLoadingPopup.Ask; on a non-null result it is kept in AuthSession.PendingEmail for
 * the next pages and SetOtpPage is opened. The title comes from the caller, and isNavFromMainPage
 * is only handed on.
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
    public partial class EmailRegistrationPage : ContentPage
    {
        readonly bool isNavFromMainPage;

        public EmailRegistrationPage(string title, bool isNavFromMainPage)
        {
            InitializeComponent();
            Title = title;
            this.isNavFromMainPage = isNavFromMainPage;
        }

        private async void SendCode_Clicked(object sender, EventArgs e)
        {
            // Trimmed first, so an address of only spaces counts as empty; the ?. turns a null
            // text into null.
            string email = Email.Text?.Trim();
            if (string.IsNullOrEmpty(email))
            {
                await AuthAlertPopup.Show(Navigation, Title, "Please enter your e-mail address");
                return;
            }
            LoginDetails result = await AuthLoadingPopup.Ask(Navigation, Title, "Sending code...", AuthWebService.RegisterEmail(email), "Please enter a valid e-mail address");
            if (result != null)
            {
                AuthSession.PendingEmail = email;
                DependencyService.Get<IAuthNavigation>().NavigateToPage("SetOtpPage", isNavFromMainPage);
            }
        }
    }
}
