/*
 * Shows a popup that offers an app update or a hand-off to a store, setting its title, button
 * texts and visibility from an integer state passed to the constructor. State 1 is a mandatory
 * update whose cancel button quits the app, state 2 an optional update that can be dismissed, and
 * state 3 opens the URL given to the constructor; any other value hides the page. The click
 * handlers branch on the same stored state, so the value chosen at construction decides both the
 * text shown and what each button does.
 */
using PinAuthentication.DependencyServices;
using PinAuthentication.Views;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENSANIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateAppPopupPage : PopupPage
    {
        /// <summary>
        /// Read by both click handlers to pick their action; only 1, 2 and 3 have any behavior.
        /// </summary>
        readonly int _updateState;
        readonly string _url;
        readonly string _app_name;

        public UpdateAppPopupPage(string app_name, string url, int updateState = 0)
        {
            InitializeComponent();
            _updateState = updateState;
            _url = url;
            _app_name = app_name;
            if (updateState == 1)
            {
                CancelButtonFrame.IsVisible = true;
                CancelButton.Text = "Quit";
                PopupTitle.Text = "Mandatory Update";
                AlertButton.Text = "Update";
            }
            else if (updateState == 2)
            {
                CancelButtonFrame.IsVisible = true;
                CancelButton.Text = "Not Now";
                AlertButton.Text = "Update";
                PopupTitle.Text = "Update Available";
            }
            else if (updateState == 3)
            {
                CancelButtonFrame.IsVisible = true;
                CancelButton.Text = "Cancel";
                AlertButton.Text = "OK";
                lblDescLine1.Text = "App is available on the public app Store. You will be navigated to Store for further action.";
                PopupTitle.Text = _app_name;
                lblDescLine2.IsVisible = false;
            }
            else
            {
                this.IsVisible = false;
            }
        }

        async void UpdateApp_ButtonClicked(object sender, EventArgs e)
        {
            // States 1 and 2 act only on Android, so on other platforms the update button does
            // nothing.
            if (_updateState == 1 || _updateState == 2)
            {
                // for google playstore
                if (Device.OS == TargetPlatform.Android)
                {
                    Navigation.PopPopupAsync();
                    Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.fentavio.globalapps.zensania&hl=en"));
                }
            }
            if (_updateState == 3)
            {
                Navigation.PopPopupAsync();
                Device.OpenUri(new Uri(_url));
                // Both flags on App are set after the URL is opened, marking that the user was
                // sent to the store.
                App.IsFromPlayStore = true;
                App.IsFromPlayStore_new = true;
            }
        }


        async void Cancel_ButtonClicked(object sender, EventArgs e)
        {
            if (_updateState == 1)
            {
                DependencyService.Get<IAuthAppClose>().CloseApp();
            }
            else if (_updateState == 2)
            {
                // Pops only when a popup is on the stack, so a tap after the popup is already gone
                // does nothing here.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopPopupAsync();
                    // A guest is offered the login popup only once, because the flag is cleared
                    // after it is pushed.
                    if (App.ISGuestUser && App.ISShowLoginPoPUp)
                    {
                        LoginAlertPopup loginAlertPopup = new LoginAlertPopup("In order to access Fentavio", "Specific apps,please login", "using Fentavio credentials.");
                        loginAlertPopup.ActionEvent += App.appLandingPageViewModel.ActionPopup_ActionEvent;
                        await Navigation.PushPopupAsync(loginAlertPopup);
                        App.ISShowLoginPoPUp = false;
                    }
                }
            }
            else if (_updateState == 3)
            {
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    await Navigation.PopPopupAsync();
                }
            }
        }

        /// <summary>
        /// Returning false stops a tap outside the popup from closing it, so the user must choose
        /// one of the buttons.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
}
