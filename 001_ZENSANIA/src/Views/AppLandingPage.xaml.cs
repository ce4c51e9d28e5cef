/*
 * Hosts the landing page. The constructor creates its view model, binds it and publishes it
 * through App.appLandingPageViewModel. The search, app-tap and back-button handlers pass their
 * work to that view model or to App.LogOutClickedAsync. Each time the page appears, OnAppearing
 * either reloads the app list for a pending ServiceConstants.NotificationAppID, or chooses which
 * popup to leave on screen from the Android version check and static App flags. Except for the tap
 * handler, each handler wraps its work in a try block whose catch shows a generic alert popup that
 * closes itself after two seconds.
 */
using ZENSANIA.ViewModel;
using PinAuthentication.Views;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ZENSANIA.Views
{
    /// <summary>
    /// AppLandingPage
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppLandingPage : ContentPage
    {
        /// <summary>
        /// VMAppLandingPageViewModel
        /// </summary>
        AppLandingPageViewModel VMAppLandingPageViewModel;
        /// <summary>
        /// AppLanding
        /// </summary>
        AppLandingPage AppLanding;
        /// <summary>
        /// AppLandingPage
        /// </summary>
        public AppLandingPage()
        {
            try
            {
                InitializeComponent();
                AppLanding = this;
                // The view model gets this page's Navigation and the page itself, so it can push
                // pages and popups for this page; AppLanding is only a self-reference set just
                // above.
                VMAppLandingPageViewModel = new AppLandingPageViewModel(this.Navigation, AppLanding);
                BindingContext = VMAppLandingPageViewModel;
                // Kept in a static field on App so other code can reach this same instance;
                // building another landing page replaces it.
                App.appLandingPageViewModel = VMAppLandingPageViewModel;
            }
            catch (Exception exe)
            {
                Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false));
                // The Task.Delay continuation is not guaranteed to run on the UI thread, so the
                // pop goes back through BeginInvokeOnMainThread and closes the topmost popup about
                // two seconds later.
                Task.Delay(2000).ContinueWith(t => Device.BeginInvokeOnMainThread(() => Navigation.PopPopupAsync()));
            }
        }
        /// <summary>
        /// Handle_Completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Handle_Completed(object sender, EventArgs e)
        {
            try
            { 
                // Exceptions are caught here because this is an async void handler, so nothing
                // above it can observe them.
                await VMAppLandingPageViewModel.SearchClickedAsync();
            }
            catch (Exception exe)
            {
                await this.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false));
                // Waiting and then popping gives the alert a two-second lifetime; the pop removes
                // whatever popup is topmost at that moment.
                await Task.Delay(2000);
                await this.Navigation.PopPopupAsync();
            }


        }
        /// <summary>
        /// OnBackButtonPressed
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // The work is queued, not run inline, so the override returns true at once and the
                // default back navigation is suppressed; base.OnBackButtonPressed runs later and
                // its result is discarded.
                Device.BeginInvokeOnMainThread(async () =>
                {
                   
                    base.OnBackButtonPressed();
                    // When the view model's static IsPopupBackPressed flag is set, the back press
                    // does not log out; otherwise it leads to App.LogOutClickedAsync, which is not
                    // awaited.
                    if (!AppLandingPageViewModel.IsPopupBackPressed)
                    { 
                        App.LogOutClickedAsync(this, Navigation);
                    }
                });
            }
            catch (Exception exe)
            {
                Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false));
                Task.Delay(2000).ContinueWith(t => Device.BeginInvokeOnMainThread(() => Navigation.PopPopupAsync()));
            }
            return true;
        }
        /// <summary>
        /// OnAppearing
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
           
            try
            {
                // Set on every appearance, before any branch below that could fail.
                App.MasterNavigationpage.IsGestureEnabled = true;
                // A pending notification app id takes priority: on that appearance only the app
                // list loads, and the version and login popup checks are skipped.
                if (!string.IsNullOrEmpty(ZENSANIA.Service.WebService.ServiceConstants.NotificationAppID))
                {
                    var appDetails = await VMAppLandingPageViewModel.LoadAppLandingPageLists();
                    if (appDetails != null && appDetails.Count > 0)
                    {
                        // The id is cleared only after a non-empty list, so later appearances take
                        // the popup branches; a null or empty result leaves it set and the list
                        // loads again next time.
                        ZENSANIA.Service.WebService.ServiceConstants.NotificationAppID = string.Empty;
                    }
                }
                else if (Device.RuntimePlatform.ToLower() == "android")
                {
                    // Each comparison awaits its own CheckAppVersion call, so the check may run
                    // three times per appearance. For example, if every call returns 1, the mode-1
                    // update popup is shown, the test for 2 fails, the test for 0 fails, and the
                    // login logic is skipped.
                    if (await VMAppLandingPageViewModel.CheckAppVersion() == 1)
                    {
                        // An open popup is popped first, so the update popup replaces the top one
                        // instead of stacking above it.
                        if (PopupNavigation.Instance.PopupStack.Any())
                        {
                                await this.Navigation.PopPopupAsync();
                                await App.Current.MainPage.Navigation.PushPopupAsync(new UpdateAppPopupPage("", "", 1));
                        }
                        else
                        {
                                await App.Current.MainPage.Navigation.PushPopupAsync(new UpdateAppPopupPage("", "", 1));
                        }

                    }
                    if (await VMAppLandingPageViewModel.CheckAppVersion() == 2)
                    {
                        // ISShowUpdatePoPUp makes the mode-2 popup a one-time showing; it is
                        // cleared after the push.
                        if (App.ISShowUpdatePoPUp)
                        {
                                if (PopupNavigation.Instance.PopupStack.Any())
                                {
                                    await this.Navigation.PopPopupAsync();

                                    await App.Current.MainPage.Navigation.PushPopupAsync(new UpdateAppPopupPage("", "", 2));
                                }
                                else
                                {
                                    await App.Current.MainPage.Navigation.PushPopupAsync(new UpdateAppPopupPage("", "", 2));
                                }
                           
                            App.ISShowUpdatePoPUp = false;
                             
                        }
                        else
                        {
                            // Without the mode-2 popup, any open popup is closed unless
                            // IsFromPlayStore is set; in that case only the flag is reset, so the
                            // popup survives this appearance and is closed on the next one.
                            if (!App.IsFromPlayStore)
                            {
                                if (PopupNavigation.Instance.PopupStack.Any() && App.Current.MainPage != null)
                                {
                                    await App.Current.MainPage.Navigation.PopPopupAsync();
                                }
                            }
                            else
                                App.IsFromPlayStore = false;
                        }

                    }
                    else if (await VMAppLandingPageViewModel.CheckAppVersion() == 0 && ZENSANIA.Model.DataModel.AppLandingPageLists.Count != 0)

                    {
                        // Reached only when the second check did not return 2, the third returned
                        // 0 and DataModel.AppLandingPageLists is not empty.
                        if (App.ISGuestUser)
                        {
                            if (App.ISShowLoginPoPUp)
                            {
                                if (PopupNavigation.Instance.PopupStack.Any())
                                {
                                await this.Navigation.PopPopupAsync();

                                var page = new LoginAlertPopup("In order to access Fentavio", "Specific apps,please login", "using Fentavio credentials.");
                                // The popup's ActionEvent is routed to the view model's
                                // ActionPopup_ActionEvent, which receives the user's choice.
                                page.ActionEvent += VMAppLandingPageViewModel.ActionPopup_ActionEvent;


                                await this.Navigation.PushPopupAsync(page);
                                // Cleared after the push, so the login prompt appears once for
                                // each time ISShowLoginPoPUp is set.
                                App.ISShowLoginPoPUp = false;
                                }
                                else
                                {
                                
                                    var page = new LoginAlertPopup("In order to access Fentavio", "Specific apps,please login", "using Fentavio credentials.");
                                    page.ActionEvent += VMAppLandingPageViewModel.ActionPopup_ActionEvent;
                                    

                                    await this.Navigation.PushPopupAsync(page);
                                App.ISShowLoginPoPUp = false;
                            }
                            }
                        }
                        else
                        {
                            // The same one-time skip as IsFromPlayStore, tracked by the separate
                            // IsFromPlayStore_new flag.
                            if (!App.IsFromPlayStore_new)
                            {

                                if (PopupNavigation.Instance.PopupStack.Any() && App.Current.MainPage != null)
                                {
                                    await App.Current.MainPage.Navigation.PopPopupAsync();
                                }
                            }
                            else
                                App.IsFromPlayStore_new = false;
                        }
                    }

                }
                else
                {
                    // Platforms other than Android get no version check; guests get the same
                    // one-time login popup, and other users have any open popup closed without
                    // checking IsFromPlayStore.
                    if (App.ISGuestUser)
                    {
                        if (App.ISShowLoginPoPUp)
                        {
                            if (PopupNavigation.Instance.PopupStack.Any())
                            {
                                await this.Navigation.PopPopupAsync();

                                var page = new LoginAlertPopup("In order to access Fentavio", "Specific apps,please login", "using Fentavio credentials.");
                                page.ActionEvent += VMAppLandingPageViewModel.ActionPopup_ActionEvent;


                                await this.Navigation.PushPopupAsync(page);
                                App.ISShowLoginPoPUp = false;
                            }
                            else
                            {
                                var page = new LoginAlertPopup("In order to access Fentavio", "Specific apps,please login", "using Fentavio credentials.");
                                page.ActionEvent += VMAppLandingPageViewModel.ActionPopup_ActionEvent;


                                await this.Navigation.PushPopupAsync(page);
                                App.ISShowLoginPoPUp = false;
                            }
                        }
                    }
                    else
                    {
                        if (PopupNavigation.Instance.PopupStack.Any() && App.Current.MainPage != null)
                        {
                            await App.Current.MainPage.Navigation.PopPopupAsync();
                        }
                    }
                }
            }
            catch (Exception exe)
            {
                // The same two-second alert as the other handlers, awaited here, so OnAppearing
                // ends only after the alert is closed.
                await Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false));
                await Task.Delay(2000);
                await Navigation.PopPopupAsync();
            }
        }

        /// <summary>
        /// Image tap event for One App listing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tapped app comes from the gesture's parameter; a parameter that is not an Apps
            // instance reaches MenuSelectedAsync as null.
            var r = e as TappedEventArgs;
            await VMAppLandingPageViewModel.MenuSelectedAsync(r.Parameter as Models.ServiceModel.Apps);
        }
        

    }
}
