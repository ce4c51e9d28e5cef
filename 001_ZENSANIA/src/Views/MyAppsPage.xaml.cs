/*
 * Hosts a MyAppsViewModel, publishes it through a static App field and overrides the Android back
 * button. On back, it shows a two-second wait popup while an update blocks navigation, pops the
 * stack, or rebuilds the master-detail root. Each time the page reappears, it re-runs an Android
 * update that had started downloading.
 */
using ZENSANIA.ViewModel;
using System;
using Rg.Plugins.Popup.Extensions;
using PinAuthentication.Views;
using System.Threading.Tasks;
using ZENSANIA.Controls;
using ZENSANIA.Views.Base;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using ZENSANIA.Models;
using Newtonsoft.Json;

namespace ZENSANIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAppsPage : ContentPage
    {
        MyAppsViewModel vm;
        public MyAppsPage()
        {
            try
            {
                InitializeComponent();
                vm = new MyAppsViewModel(Navigation);
                App.myAppsViewModel = this.vm;
                NavigationPage.SetHasNavigationBar(this, false);
                BindingContext = vm;
            }
            catch (Exception) { }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    if (!vm.isAndroidIndividualUpdateEnable)
                    {
                        Navigation.PushPopupAsync(new AuthAlertPopup("Alert", null, "Please wait...., Installation is in progess.", null, "", txtAlignment: TextAlignment.Center, isWarningValid: false), true);
                        // The delay continuation runs off the UI thread, so the popup close is
                        // marshalled back to the main thread after 2000 ms.
                        Task.Delay(2000).ContinueWith(t => Device.BeginInvokeOnMainThread(() => Navigation.PopPopupAsync(true)));
                    }
                    else
                    {
                        if (Navigation.NavigationStack.Count > 1)
                        {
                            Navigation.PopAsync();
                        }
                        else
                        {
                            // This branch runs when this page is alone in the stack, so MainPage
                            // is replaced with a fresh NavigationPage around the master-detail
                            // page.
                            Navigation.PopToRootAsync();

                            HorizontalList.ListOrientation = StackOrientation.Vertical;
                            App.Navigationpage = new NavigationPage(new ZENSANIAMasterDetailPage());
                            App.Navigationpage.BarBackgroundColor = Color.FromHex("#1071AB");
                            App.Navigationpage.BarTextColor = Color.White;
                            Application.Current.MainPage = App.Navigationpage;
                        }
                    }
                }
                // Returning true marks the press handled on every platform, so the system never
                // pops the page itself; outside Android nothing else happens.
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // While the download flag stays set, every reappearance calls AndroidUpdate again
                // with the stored app data.
                if (vm.DownloadForAndroidStarted)
                {
                    vm.AndroidUpdate(vm.android_app, vm.android_recentlyUpdatedAppData);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
