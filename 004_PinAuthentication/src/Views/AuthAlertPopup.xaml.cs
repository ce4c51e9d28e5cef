using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using PinAuthentication.Service.NavigationService;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PinAuthentication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthAlertPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// An alert. With isWarningValid the user closes it with its button (page 0 only closes,
        /// any other page also opens that sign-in page); without, the caller pops it.
        /// </summary>
        public AuthAlertPopup(string heading, string imageName, string content, string content2 = null, string buttonText = "", int page = 0, bool isWarningValid = false, TextAlignment txtAlignment = TextAlignment.Center)
        {
            InitializeComponent();
            HeaderText.Text = heading;
            ContentText.Text = content;
            ContentText.HorizontalTextAlignment = txtAlignment;
            if (!string.IsNullOrEmpty(content2))
            {
                ContentText2.Text = content2;
                ContentText2.IsVisible = true;
            }
            if (!string.IsNullOrEmpty(imageName))
            {
                AlertImage.Source = imageName;
                AlertImage.IsVisible = true;
            }
            if (isWarningValid)
            {
                AlertButton.Text = string.IsNullOrEmpty(buttonText) ? "OK" : buttonText;
                AlertButton.Clicked += async (sender, e) =>
                {
                    await PopupNavigation.Instance.RemovePageAsync(this);
                    if (page != 0)
                    {
                        NavigateAuthPage.NavigateTo(page);
                    }
                };
            }
            else
            {
                ButtonFrame.IsVisible = false;
            }
        }

        /// <summary>
        /// An alert the user closes with OK.
        /// </summary>
        internal static Task Show(INavigation navigation, string heading, string content)
        {
            return navigation.PushPopupAsync(new AuthAlertPopup(heading, null, content, null, "OK", 0, true));
        }

        /// <summary>
        /// Back and taps outside do not close the alert.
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
