// The README's example: PinAuthentication's sign-in in an app whose IAuthNavigation prints the
// token, on the text screen (commands on standard input).
using System;
using Android.OS;
using PinAuthentication.DependencyServices;
using PinAuthentication.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

FormsAppCompatActivity.Launch(new ExampleActivity());

class ExampleActivity : FormsAppCompatActivity
{
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        Forms.Init(this, savedInstanceState);
        // The pages find their navigation through DependencyService.Get<IAuthNavigation>, so this
        // registration is what lets them move on; PrintToken supplies it.
        DependencyService.Register<IAuthNavigation, PrintToken>();
        // Starts at MainPinPage with isNavFromMainPage false, inside a NavigationPage so the pages
        // can push and pop.
        LoadApplication(new Application { MainPage = new NavigationPage(new MainPinPage(false)) });
    }
}

class PrintToken : IAuthNavigation
{
    /// <summary>
    /// Read on each call, so it follows whatever MainPage is current; here that is the
    /// NavigationPage set in OnCreate.
    /// </summary>
    static INavigation Navigation => Application.Current.MainPage.Navigation;

    /// <summary>
    /// Only prints the token; no home page opens, and isGenericLogin is not used.
    /// </summary>
    public void NavigateToHomePage(string token, bool isGenericLogin) => Console.WriteLine("signed in, token " + token);

    public void NavigateToBackPage(bool isNavFromMainPage = false) => Navigation.PopAsync();

    /// <summary>
    /// Any name not listed opens ChangePinPage. The push and pop tasks are not awaited.
    /// </summary>
    public void NavigateToPage(string pageName, bool isNavFromMainPage = false) => Navigation.PushAsync(pageName switch
    {
        "LoginPage" => new LoginPage(isNavFromMainPage),
        "EmailRegistrationPage" => new EmailRegistrationPage("Welcome", isNavFromMainPage),
        "SetOtpPage" => new SetOtpPage(isNavFromMainPage),
        "SetPinPage" => new SetPinPage(isNavFromMainPage),
        _ => new ChangePinPage(),
    });
}
