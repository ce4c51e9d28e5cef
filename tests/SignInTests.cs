/*
 * Runs the PIN pages inside a navigation page against the sign-in service, driven by scripted
 * input on a Screen. The nested Navigation class is registered as the IAuthNavigation that the
 * pages call. It records the token and login kind a page hands over on success, and it pushes or
 * pops pages by name. Register walks through the whole e-mail, one-time code and PIN setup. The
 * tests then sign in, fail, change the PIN or leave fields empty, and check the recorded token
 * against PinAuthService.UserOf.
 */
using System;
using PinAuthentication.DependencyServices;
using PinAuthentication.Views;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Tests
{
    /// <summary>The PIN pages against the sign-in service, through the screen.</summary>
    public class SignInTests
    {
        /// <summary>An app's IAuthNavigation: it keeps the token and opens the pages by name.</summary>
        sealed class Navigation : IAuthNavigation
        {
            /// <summary>
            /// These fields are static, so the test can read what was handed over whichever
            /// instance DependencyService created.
            /// </summary>
            public static string Token;
            public static bool IsGeneric;

            static INavigation Nav => Application.Current.MainPage.Navigation;

            public void NavigateToHomePage(string token, bool isGenericLogin)
            {
                Token = token;
                IsGeneric = isGenericLogin;
            }

            public void NavigateToBackPage(bool isNavFromMainPage = false) => Nav.PopAsync();

            /// <summary>
            /// Maps page names to new pages; any name not listed opens ChangePinPage.
            /// </summary>
            public void NavigateToPage(string pageName, bool isNavFromMainPage = false) => Nav.PushAsync(pageName switch
            {
                "LoginPage" => new LoginPage(isNavFromMainPage),
                "EmailRegistrationPage" => new EmailRegistrationPage("Welcome", isNavFromMainPage),
                "SetOtpPage" => new SetOtpPage(isNavFromMainPage),
                "SetPinPage" => new SetPinPage(isNavFromMainPage),
                _ => new ChangePinPage(),
            });
        }

        static Screen Open(Func<Page> page)
        {
            Server.Start();
            // Cleared on every open, so a refused sign-in shows as a null token rather than one
            // left from an earlier test.
            Navigation.Token = null;
            DependencyService.Register<IAuthNavigation, Navigation>();
            // Wrapped in a NavigationPage so that Nav has a stack to push onto and pop from.
            return TestActivity.Show(() => new NavigationPage(page()));
        }

        /// <summary>
        /// Types one digit per box, starting at entry.Pin1, and returns the last rendering. For
        /// "2468" and "Pin" it types Pin.Pin1 2 up to Pin.Pin4 8.
        /// </summary>
        static string TypePin(Screen screen, string entry, string pin)
        {
            string shown = null;
            for (var i = 0; i < pin.Length; i++)
                shown = screen.Do($"type {entry}.Pin{i + 1} {pin[i]}");
            return shown;
        }

        /// <summary>Registers the address on a new sign-in page and sets its PIN.</summary>
        static Screen Register(string email, string pin)
        {
            var screen = Open(() => new MainPinPage(false));
            screen.Do("tap Forgot PIN? Register");
            screen.Do("type Email " + email);
            Assert.Contains("One-time code", screen.Do("tap SEND CODE"));
            screen.Do("type Otp.Pin1 " + Server.CodeFor(email));
            Assert.Contains("Set PIN", screen.Do("tap VERIFY"));
            TypePin(screen, "Pin", pin);
            TypePin(screen, "ConfirmPin", pin);
            var shown = screen.Do("tap SET PIN");
            Assert.Contains("Your PIN is set", shown);
            screen.Do("tap OK");
            return screen;
        }

        [Fact]
        public void RegisterThenSignInWithThePin()
        {
            var screen = Register("new.user@example.com", "2468");
            Assert.Contains("page: Sign in", screen.Render());
            TypePin(screen, "Pin", "2468");
            screen.Do("tap SIGN IN");
            // A PIN sign-in reports a non-generic login, while the credential login in a later
            // test reports a generic one.
            Assert.False(Navigation.IsGeneric);
            Assert.Equal("new.user@example.com", PinAuthService.UserOf(Navigation.Token).Email);
        }

        [Fact]
        public void AWrongPinIsRefused()
        {
            var screen = Register("wrong.pin@example.com", "1357");
            // Only the last digit differs from the PIN that was set, and that is enough for a
            // refusal.
            TypePin(screen, "Pin", "1358");
            Assert.Contains("Invalid PIN", screen.Do("tap SIGN IN"));
            Assert.Null(Navigation.Token);
        }

        [Fact]
        public void CredentialLoginWithTheSeededUser()
        {
            var screen = Open(() => new MainPinPage(false));
            screen.Do("tap Login with user name");
            screen.Do("type UserName anna.meier");
            screen.Do("type Password Wrong");
            Assert.Contains("Invalid user name or password", screen.Do("tap LOGIN"));
            // Dismisses the error before retrying with the right password on the same page.
            screen.Do("tap OK");
            screen.Do("type Password Welcome1");
            screen.Do("tap LOGIN");
            Assert.True(Navigation.IsGeneric);
            Assert.Equal("anna.meier", PinAuthService.UserOf(Navigation.Token).UserName);
        }

        [Fact]
        public void ChangePinThenSignInWithTheNewOne()
        {
            Register("change.pin@example.com", "1111");
            var screen = Open(() => new ChangePinPage());
            // The current PIN is the one Register set, and after the change a fresh sign-in page
            // must accept the new one.
            TypePin(screen, "CurrentPin", "1111");
            TypePin(screen, "NewPin", "2222");
            screen.Do("tap CHANGE PIN");
            Assert.Contains("Your PIN is changed", screen.Render());

            screen = Open(() => new MainPinPage(false));
            TypePin(screen, "Pin", "2222");
            screen.Do("tap SIGN IN");
            Assert.Equal("change.pin@example.com", PinAuthService.UserOf(Navigation.Token).Email);
        }

        [Fact]
        public void EmptyFieldsAreAskedFor()
        {
            var screen = Open(() => new LoginPage());
            Assert.Contains("Please enter your user name and password", screen.Do("tap LOGIN"));
            screen = Open(() => new EmailRegistrationPage("Welcome", false));
            Assert.Contains("Please enter your e-mail address", screen.Do("tap SEND CODE"));
            screen = Open(() => new MainPinPage(false));
            // A PIN of two digits out of four is asked for again, just like an empty field.
            TypePin(screen, "Pin", "12");
            Assert.Contains("Please enter your 4-digit PIN", screen.Do("tap SIGN IN"));
        }
    }
}
