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
