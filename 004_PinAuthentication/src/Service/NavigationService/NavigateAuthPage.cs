using PinAuthentication.Views;
using Xamarin.Forms;

namespace PinAuthentication.Service.NavigationService
{
    /// <summary>
    /// Opens a sign-in page by number, for callers that only know the number (an alert's button,
    /// the logout).
    /// </summary>
    public static class NavigateAuthPage
    {
        /// <summary>
        /// 4: the PIN sign-in becomes the app's first page, as after a logout. 0 and other numbers
        /// open nothing.
        /// </summary>
        public static void NavigateTo(int page, INavigation navigation = null)
        {
            if (page == 4)
            {
                Application.Current.MainPage = new NavigationPage(new MainPinPage(false));
            }
        }
    }
}
