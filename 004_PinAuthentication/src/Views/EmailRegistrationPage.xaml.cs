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
            string email = Email.Text?.Trim();
            if (string.IsNullOrEmpty(email))
            {
                await AuthAlertPopup.Show(Navigation, Title, "Please enter your e-mail address");
                return;
            }
            LoginDetails result = await AuthLoadingPopup.Run(Navigation, "Sending code...", AuthWebService.RegisterEmail(email));
            if (result == null)
            {
                await AuthAlertPopup.ShowUnreachable(Navigation, Title);
            }
            else if (result.Status != 1)
            {
                await AuthAlertPopup.Show(Navigation, Title, "Please enter a valid e-mail address");
            }
            else
            {
                AuthSession.PendingEmail = email;
                DependencyService.Get<IAuthNavigation>().NavigateToPage("SetOtpPage", isNavFromMainPage);
            }
        }
    }
}
