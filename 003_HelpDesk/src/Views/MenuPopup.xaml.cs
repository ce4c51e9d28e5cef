/*
 * The side-menu popup page. It binds a MenuPopupViewModel built for the given session state, sizes
 * its root layout to the app's screen size, and shows the app version.
 */
using Plugin.Connectivity;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

using HelpDesk.Miscellaneous;

namespace HelpDesk.Views
{
    public partial class MenuPopup : PopupPage
    {
        public MenuPopup(bool IsSessionActive)
        {
            InitializeComponent();
            BindingContext = new MenuPopupViewModel(this, Navigation, IsSessionActive);
            PopupStackLayout1.HeightRequest = App.ScreenHeight;
            PopupStackLayout1.WidthRequest = App.ScreenWidth;
            LblVersionNumber.Text = "(Ver. " + App.AppVersionName + ")";
        }
        /// <summary>
        /// Returns false where LoadingPopup returns true, so the back button is not consumed here.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }
    }
}
