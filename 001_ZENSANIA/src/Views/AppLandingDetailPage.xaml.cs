/*
 * Shows the detail screen for one app. The constructor builds a view model from the app and the
 * install-button text, binds it to the page and publishes it through DataModel. OnAppearing can
 * rebuild that view model later from the saved fields when App.IsDetailRefresh is set. The back
 * button clears App.IsAppDetailScreen and pops the page, closing a popup first if one is showing.
 * Each path shows an alert popup on failure and closes it after two seconds.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using PinAuthentication;
using PinAuthentication.Views;
using ZENSANIA.Models.ServiceModel;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using ZENSANIA.Model;
using ZENSANIA.ViewModel;
using ZENSANIA.Controls;
using Newtonsoft.Json;
using System.Net.Http;

namespace ZENSANIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppLandingDetailPage : ContentPage
    {
        /// <summary>
        /// Static, so every instance shares it; the constructor resets it to false once a view
        /// model is bound.
        /// </summary>
        public static bool isResume = false;
        /// <summary>
        /// These three fields keep the constructor arguments so OnAppearing can rebuild the view
        /// model with the same inputs.
        /// </summary>
        Models.ServiceModel.Apps currentApp;
        AppLandingDetailPage appLandingDetailPage;
        string changeInstallText;
        public AppLandingDetailPage(Models.ServiceModel.Apps _currentApp, string ChangeInstallText)
        {
            try
            {
                InitializeComponent();
                // Each preview template gets this page in parentValues, so carousel items can
                // reach the page that hosts them.
                carousel.ItemTemplate = new DataTemplate(() => new PreviewImageTemplate { parentValues = new object[] { this } }.LoadDataTemplate());

                currentApp = _currentApp;
                appLandingDetailPage = this;
                changeInstallText = ChangeInstallText;
                NavigationPage.SetHasNavigationBar(this, false);
                AppLandingDetailPageViewModel appLandingDetailPageViewModel = new AppLandingDetailPageViewModel(this.Navigation, _currentApp, this, ChangeInstallText);
                if (appLandingDetailPageViewModel != null)
                {
                    // DataModel keeps this instance; the rebuild in OnAppearing does not update
                    // it.
                    DataModel.appLandingDetailPageViewModel = appLandingDetailPageViewModel;
                    this.BindingContext = appLandingDetailPageViewModel;
                    isResume = false;
                }
            }
            catch (Exception ex)
            {

                this.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, string.Empty, 0));
                // The constructor cannot await, so the delay runs as a continuation and the pop is
                // sent back to the main thread.
                Task.Delay(2000).ContinueWith(t => Device.BeginInvokeOnMainThread(() => this.Navigation.PopPopupAsync()));
            }
        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                App.IsAppDetailScreen = false;
                // The base result is ignored, because this method does its own navigation below.
                base.OnBackButtonPressed();
                // When a popup is open, both the popup and the page are popped.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                {
                    this.Navigation.PopPopupAsync();
                    this.Navigation.PopAsync();
                }
                else
                {
                    this.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                App.IsAppDetailScreen = false;
                this.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, string.Empty, 0));
                Task.Delay(2000).ContinueWith(t => Device.BeginInvokeOnMainThread(() => this.Navigation.PopPopupAsync()));
            }
            // Returning true marks the back press as handled, so the system does not navigate a
            // second time.
            return true;
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // The body runs on the main thread, because it scrolls a view and pushes popups.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (Device.RuntimePlatform.ToLower() == "android")
                    {
                        // The outer scroll view is animated so the end of frame_myreview is in
                        // view; this only happens on Android.
                        await scrollview_outer.ScrollToAsync(frame_myreview, ScrollToPosition.End, true);
                    }
                    // The view model is rebuilt only when this flag is set; the flag is not
                    // cleared here.
                    if (App.IsDetailRefresh)
                    {
                        try
                        {
                            await this.Navigation.PushPopupAsync(new AuthLoadingPopup(null, "Please Wait..."), true);
                            // The loading popup is pushed first, so it stays visible while the
                            // view model is built.
                            AppLandingDetailPageViewModel appLandingDetailPageViewModel =
                                new AppLandingDetailPageViewModel(this.Navigation, currentApp, appLandingDetailPage, changeInstallText);
                            if (appLandingDetailPageViewModel != null)
                            {
                                this.BindingContext = appLandingDetailPageViewModel;
                            }
                        }
                        catch (Exception ex)
                        {

                            await this.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, string.Empty, 0));
                            // The awaited delay keeps the alert on screen for two seconds before
                            // it is popped.
                            await Task.Delay(2000);
                            await this.Navigation.PopPopupAsync();
                        }
                    }
                });
            }
            catch (Exception ex)
            {

                await this.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, string.Empty, 0));
                await Task.Delay(2000);
                await this.Navigation.PopPopupAsync();
            }
        }

    }
}
