/*
 * Shows an update or store-redirect popup whose text and buttons depend on an integer state given
 * to the constructor: 1 is a mandatory update, 2 an optional one, 3 a store notice, and any other
 * value hides the page. The confirm button calls DownloadFile, which checks storage permission and
 * requests it if needed, shows a loading popup, and passes the stored URL to a platform downloader
 * resolved through DependencyService. If that attempt throws, a second attempt repeats the
 * permission and download steps without the loader, then pops a popup. The cancel button reads the
 * same state: state 1 closes the app, and states 2 and 3 pop the top popup. Exceptions caught in
 * the handlers are reported through App Center's Crashes.TrackError.
 */
using System;
using System.Linq;
using HelpDesk.DependencyServices;
using PinAuthentication.DependencyServices;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PinAuthentication.Views;

namespace HelpDesk.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateAppPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Set once by the constructor and read again by Cancel_ButtonClicked, so the cancel
        /// behaviour always matches the layout chosen here.
        /// </summary>
        private int _updateState;
        /// <summary>
        /// Passed unchanged to every downloader call in both the first and the fallback attempt.
        /// </summary>
        private string _url;
        /// <summary>
        /// Used only in state 3, as the popup title.
        /// </summary>
        private string _app_name;

        /// <summary>
        /// With the default of 0 the final branch hides the page, so a caller must pass 1, 2 or 3
        /// for anything to show.
        /// </summary>
        public UpdateAppPopupPage(string app_name,string url, int updateState = 0)
        {
            // Must run before the branches below, which set properties on controls created from
            // the XAML.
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
            else if(updateState == 3)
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
                // Only IsVisible is set; the page is not popped here, so it stays wherever the
                // caller pushed it.
                IsVisible = false;
            }
        }

        /// <summary>
        /// DownloadFile is async void, so this try only catches exceptions raised before its first
        /// await; later failures are handled inside DownloadFile.
        /// </summary>
        private void UpdateApp_ButtonClicked(object sender, EventArgs e)
        {
            try
            {
                DownloadFile();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private async void DownloadFile()
        {
            try
            {
                // Checking first means the system request is shown only when access is not already
                // granted.
                var status_perm = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                if (status_perm != PermissionStatus.Granted)
                {
                    // The rationale alert is pushed before the system request, so it appears
                    // alongside or behind the permission dialog.
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                    {
                        await Application.Current.MainPage.Navigation.PushPopupAsync(new AlertPopup("Permission", null, "Please Grand Storage Permission to Download the app!!","", "OK"));
                    }
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage });
                    // The request result replaces the checked status, so the branches below act on
                    // the user's latest answer.
                    status_perm = results[Permission.Storage];
                }
                if (status_perm == PermissionStatus.Granted)
                {
                    await Navigation.PushPopupAsync(new AuthLoadingPopup(null,"Downloading update..."), true);
                    // Only iOS and Android start a download; on any other platform the loader is
                    // pushed and popped with nothing in between.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            await DependencyService.Get<IDownloader>().DownloadFile(_url);
                            break;
                        case Device.Android:
                            // The timestamp gives each Android download a distinct file name, e.g.
                            // "010224151530ITHelp" for 1 Feb 2024 at 15:15:30 on the 24-hour clock.
                            await DependencyService.Get<IDownloader>().DownloadIndivisualFile(_url, DateTime.Now.ToString($"ddMMyyHHmmss") + "ITHelp");
                            break;
                        default:
                            break;
                    }
                    // Only the loader pushed above is popped; with the permission refused this
                    // popup stays.
                    await Navigation.PopPopupAsync();
                }
                else if (status_perm != PermissionStatus.Unknown)
                {
                    // Reached for any refused status other than Unknown; an Unknown status ends
                    // the method without a message. When Show returns true, the flag is set and
                    // device settings are opened.
                    var id = new CustomAlertPage(2,"Permission", "Please Grand Storage Permission to Download the app!!","Cancel|Settings");
                    if (await id.Show())
                    {
                        App.ForceUpdateFlag = true;
                        DependencyService.Get<ILocation>().OpenSetting();
                    }
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                // The fallback runs in its own try, so a second failure is reported, not thrown
                // out of this async void method.
                try
                {
                    // Permission is read again from scratch because the first attempt may have
                    // failed at any step, before or after the request.
                    var status_perm = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                    if (status_perm != PermissionStatus.Granted)
                    {
                        if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                        {
                            // Pops the top popup of the main page before the rationale alert is
                            // pushed.
                            await Application.Current.MainPage.Navigation.PopPopupAsync();
                            await Application.Current.MainPage.Navigation.PushPopupAsync(new AlertPopup("Permission", null, "Please Grand Storage Permission to Download the app!!", "", "OK"));
                        }
                        var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage });
                        status_perm = results[Permission.Storage];
                    }
                    if (status_perm == PermissionStatus.Granted)
                    {
                        switch (Device.RuntimePlatform)
                        {
                            case Device.iOS:
                                await DependencyService.Get<IDownloader>().DownloadFile(_url);
                                break;
                            case Device.Android:
                                // Unlike the first attempt, the fallback uses the fixed name "IT
                                // Help", so every fallback download on Android gets the same name.
                                await DependencyService.Get<IDownloader>().DownloadIndivisualFile(_url,"IT Help");
                                break;
                            default:
                                break;
                        }
                    }
                    else if (status_perm != PermissionStatus.Unknown)
                    {
                        var id = new CustomAlertPage(2, "Permission", "Please Grand Storage Permission to Download the app!!", "Cancel|Settings");
                        if (await id.Show())
                        {
                            // Unlike the first attempt, this path opens settings without setting
                            // App.ForceUpdateFlag.
                            DependencyService.Get<ILocation>().OpenSetting();
                        }
                    }
                }
                catch (Exception retryEx)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(retryEx);
                }
                // Runs whatever the retry's outcome and pops the top of this page's popup stack
                // once.
                await Navigation.PopPopupAsync();
            }
        }

        private async void Cancel_ButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Quit in a mandatory update ends the app rather than dismissing the popup.
                if (_updateState == 1)
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        DependencyService.Get<IAuthAppClose>().CloseApp();
                    }
                    else if (Device.RuntimePlatform == Device.iOS)
                    {
                        // On iOS the current thread is aborted instead of calling the close
                        // service used on Android.
                        System.Threading.Thread.CurrentThread.Abort();
                    }
                }
                else if (_updateState == 2)
                {
                    // Checks the global popup stack first, so a cancel with no popup open does
                    // nothing.
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopPopupAsync();
                    }
                }
                else if (_updateState == 3)
                {
                    if (PopupNavigation.Instance.PopupStack.Any())
                    {
                        await Navigation.PopPopupAsync();
                    }
                }
            }
            catch (Exception es)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(es);
            }
        }
        /// <summary>
        /// Applies in every state, so tapping the background never dismisses the popup and only the
        /// buttons act on it.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            // Return false if you don't want to close this popup page when a background of the popup page is clicked
            return false;
        }
    }
}
