/*
 * Page navigation requests: home with a token, back, or to a named page.
 */
namespace PinAuthentication.DependencyServices
{
    public interface IAuthNavigation
    {
        void NavigateToHomePage(string token, bool IsGenericLogin);
        void NavigateToBackPage(bool IsNavFromMainPage = false);
        void NavigateToPage(string pageName, bool IsNavFromMainPage = false);
    }
}
