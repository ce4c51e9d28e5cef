using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PinAuthentication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthLoadingPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// A spinner with the message; errorType is not shown.
        /// </summary>
        public AuthLoadingPopup(string errorType = null, string popupMessage = null)
        {
            InitializeComponent();
            LblMsg.Text = popupMessage;
        }

        /// <summary>
        /// Shows the spinner while the work runs.
        /// </summary>
        internal static async Task<T> Run<T>(INavigation navigation, string message, Task<T> work)
        {
            await navigation.PushPopupAsync(new AuthLoadingPopup(popupMessage: message));
            try
            {
                return await work;
            }
            finally
            {
                await navigation.PopPopupAsync();
            }
        }

        /// <summary>
        /// Asks the sign-in service with the spinner shown and returns an accepted answer. Otherwise
        /// the user is told why (the service not reached, or the refusal given, after refused has
        /// run) and the result is null.
        /// </summary>
        internal static async Task<LoginDetails> Ask(INavigation navigation, string heading, string message, Task<LoginDetails> work, string refusal, Action refused = null)
        {
            LoginDetails result = await Run(navigation, message, work);
            if (result == null)
            {
                await AuthAlertPopup.Show(navigation, heading, "The sign-in service cannot be reached. Please try again later.");
            }
            else if (result.Status != 1)
            {
                refused?.Invoke();
                await AuthAlertPopup.Show(navigation, heading, refusal);
            }
            else
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// The spinner stays until the work is done: back and taps outside are ignored.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
}
