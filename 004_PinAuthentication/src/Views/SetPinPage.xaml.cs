/*
 * Last step of registration: the PIN typed twice goes with AuthSession.PendingEmail and
 * RegistrationToken to AuthWebService.SetPin. On success PendingEmail becomes AuthSession.Email,
 * the address MainPinPage signs in with, and BackToSignIn returns to the PIN sign-in before the
 * confirmation shows.
 */
using System;
using System.Linq;
using PinAuthentication.Models;
using PinAuthentication.Service.WebService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PinAuthentication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetPinPage : ContentPage
    {
        readonly bool isNavFromMainPage;

        public SetPinPage(bool isNavFromMainPage)
        {
            InitializeComponent();
            this.isNavFromMainPage = isNavFromMainPage;
        }

        private async void SetPin_Clicked(object sender, EventArgs e)
        {
            if (Pin.EntryText.Length != 4 || ConfirmPin.EntryText.Length != 4)
            {
                await AuthAlertPopup.Show(Navigation, Title, "Please enter your 4-digit PIN twice");
                return;
            }
            if (Pin.EntryText != ConfirmPin.EntryText)
            {
                // Only the confirmation is cleared, so the user retypes just that entry.
                ConfirmPin.EntryText = "";
                await AuthAlertPopup.Show(Navigation, Title, "The PINs do not match");
                return;
            }
            // Uses Run rather than Ask and judges the answer itself: anything but a non-null
            // result with Status 1 counts as failure.
            LoginDetails result = await AuthLoadingPopup.Run(Navigation, "Setting PIN...", AuthWebService.SetPin(AuthSession.PendingEmail, AuthSession.RegistrationToken, Pin.EntryText));
            if (result == null || result.Status != 1)
            {
                await AuthAlertPopup.Show(Navigation, Title, "Your PIN could not be set. Please register again.");
                return;
            }
            // Set only after SetPin succeeded, so a failed attempt leaves AuthSession.Email as it
            // was.
            AuthSession.Email = AuthSession.PendingEmail;
            await BackToSignIn();
            await AuthAlertPopup.Show(Navigation, "Set PIN", "Your PIN is set. Sign in with it.");
        }

        /// <summary>
        /// Back to the PIN sign-in that started the registration, or a new one where none is open.
        /// </summary>
        async System.Threading.Tasks.Task BackToSignIn()
        {
            // Copied to a list first, because the loop below removes pages from the stack.
            var stack = Navigation.NavigationStack.ToList();
            var signIn = stack.LastOrDefault(p => p is MainPinPage);
            if (signIn == null)
            {
                // With no sign-in page on the stack a new one is pushed on top, and this page
                // stays below it.
                await Navigation.PushAsync(new MainPinPage(isNavFromMainPage));
                return;
            }
            // Removes every page above the latest MainPinPage except this one, then pops this one.
            // Example: MainPinPage, EmailRegistrationPage, SetOtpPage, SetPinPage loses the middle
            // two, and the pop lands on MainPinPage.
            foreach (var page in stack.Skip(stack.IndexOf(signIn) + 1).Where(p => p != this))
            {
                Navigation.RemovePage(page);
            }
            await Navigation.PopAsync();
        }
    }
}
