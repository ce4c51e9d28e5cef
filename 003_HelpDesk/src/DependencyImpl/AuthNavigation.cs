/*
 * Implements the sign-in library's navigation for the help-desk app. After a sign-in,
 * NavigateToHomePage stores the token and login flags in DataModel, asks for a session and
 * replaces the main page with the home page. The other methods push or pop the library's pages on
 * the current navigation.
 */
using HelpDesk.Model;
using HelpDesk.Views;
using PinAuthentication.DependencyServices;
using PinAuthentication.Views;
using Xamarin.Forms;

namespace HelpDesk.DependencyImpl
{
    /// <summary>
    /// Where the sign-in library goes: after a sign-in, the help-desk session is opened and the
    /// home page shown; the library's own pages are pushed on the current navigation.
    /// </summary>
    public class AuthNavigation : IAuthNavigation
    {
        /// <summary>
        /// Read on every use, so after MainPage is replaced it gives the new page's navigation.
        /// </summary>
        static INavigation Navigation => Application.Current.MainPage.Navigation;

        /// <summary>
        /// Declared async void, so the library cannot await it. A null session result leaves
        /// SessionId null, and the home page is shown once the session call returns either way.
        /// </summary>
        public async void NavigateToHomePage(string token, bool IsGenericLogin)
        {
            DataModel.Token = token;
            DataModel.IsGenericLogin = IsGenericLogin;
            DataModel.IsLoggedIn = true;
            DataModel.SessionId = (await WebServiceMethods.GenerateSession())?.SessionID;
            Application.Current.MainPage = new NavigationPage(new HomePage());
        }

        public void NavigateToBackPage(bool isNavFromMainPage = false)
        {
            // The pops are not awaited; when coming from the main page, two pages are popped.
            Navigation.PopAsync();
            if (isNavFromMainPage)
            {
                Navigation.PopAsync();
            }
        }

        public async void NavigateToPage(string pageName, bool isNavFromMainPage = false)
        {
            // An unknown page name does nothing.
            switch (pageName)
            {
                case "LoginPage":
                    await Navigation.PushAsync(new LoginPage(isNavFromMainPage));
                    break;
                case "EmailRegistrationPage":
                    await Navigation.PushAsync(new EmailRegistrationPage("Welcome", isNavFromMainPage));
                    break;
                case "SetPinPage":
                    await Navigation.PushAsync(new SetPinPage(isNavFromMainPage));
                    break;
                case "SetOtpPage":
                    await Navigation.PushAsync(new SetOtpPage(isNavFromMainPage));
                    break;
            }
        }
    }
}
