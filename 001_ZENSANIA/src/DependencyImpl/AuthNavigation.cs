/*
 * Implements the IAuthNavigation callbacks for this app. After authentication it validates the
 * token with the web service, registers the device for notifications when a flag asks for it, and
 * then either opens the landing detail page or replaces the main page with a new navigation root.
 * Shared state lives in static fields of DataModel, App and HorizontalList, which these methods
 * both read and reset. The other two methods push PIN and login pages by name or pop pages off
 * App.Navigationpage, so App.Navigationpage has to be set before they run. Failures are reported
 * as AuthAlertPopup popups rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using ZENSANIA.Models.ServiceModel;
using System.Threading.Tasks;
using ZENSANIA.Views;
using PinAuthentication.DependencyServices;
using PinAuthentication.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using ZENSANIA.Views.Base;
using PinAuthentication.Encryption;
using PinAuthentication.Models;
using Plugin.Connectivity;
using ZENSANIA.Controls;
using ZENSANIA.Model;

namespace ZENSANIA.DependencyImpl
{
    /// <summary>
    /// Holds no instance state; every method works on static fields of App and DataModel.
    /// </summary>
    public class AuthNavigation : IAuthNavigation
    {
        public AuthNavigation()
        {
        }
        /// <summary>
        /// Marks the user as not a guest, then hands the token to GetUserDetailsApplandingLists;
        /// IsGenericLogin is not read. The catch shows a generic popup for two seconds and then
        /// removes it.
        /// </summary>
        public async void NavigateToHomePage(string token, bool IsGenericLogin)
        {
            try
            {
                App.ISGuestUser = false;
                // Called without await, so the login flow continues on its own and reports its
                // failures through its own popups.
                GetUserDetailsApplandingLists(token);
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "")); await Task.Delay(2000); await Application.Current.MainPage.Navigation.PopPopupAsync();
            }
        }
        /// <summary>
        /// Runs the post-login flow. With a connection and a non-empty token it resets the
        /// landing-page data, stores the token and asks IsValidUser for the user's details, and a
        /// null result ends in a server-error popup. An empty token does nothing at all, while no
        /// connection pops the top popup and then shows a connection warning.
        /// </summary>
        public static async void GetUserDetailsApplandingLists(string token)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (!string.IsNullOrEmpty(token))
                    {
                        // Reset before validation, so no list or detail data from an earlier login
                        // carries over into this one.
                        DataModel.AppLandingPageLists = new List<Models.ServiceModel.Apps>();
                        DataModel.AppLandingdetailPageData = new AppDetailpage();
                        DataModel.Token = token;
                        DataModel.userdetails = await WebServiceMethods.IsValidUser(token);
                        if (DataModel.userdetails != null)
                        {
                            // Settings.IsRegistered holds the token sent below as
                            // deviceRegistrationToken. Registration runs only when
                            // IsRegisterDeviceTokenAPICall is set and that token is non-empty.
                            var deviceToken = Helpers.Settings.IsRegistered;
                            if (DataModel.IsRegisterDeviceTokenAPICall&&!string.IsNullOrEmpty(deviceToken))
                            {
                                var deviceModel = new ApplicationRegister();
                                var cryptography = new PinAuthentication.Encryption.Cryptography();
                                // Device ID and platform are each encrypted with
                                // PinDataModel.PublicKey through OpenSSLEncrypt, which salts
                                // randomly, so the same values give different strings on every
                                // login.
                                var encryptedDeviceId = cryptography.OpenSSLEncrypt(PinDataModel.DeviceId, PinDataModel.PublicKey);
                                var encryptedPlatform = cryptography.OpenSSLEncrypt(Device.RuntimePlatform, PinDataModel.PublicKey);

                                deviceModel.deviceID = encryptedDeviceId;
                                deviceModel.devicePlatform = encryptedPlatform;
                                deviceModel.deviceRegistrationToken = Helpers.Settings.IsRegistered;
                                // User_GlobalID comes from the first row of Table in the
                                // IsValidUser result.
                                deviceModel.ntLoginID = DataModel.userdetails.Table[0].User_GlobalID;

                                await WebServiceMethods.RegisterDevice(deviceModel);
                                System.Console.WriteLine("###################################### Device Registered Successfully #############################");
                                // Cleared only after RegisterDevice completes, so later logins in
                                // this run skip registration. If RegisterDevice throws, the flag
                                // stays set and the outer catch shows an error.
                                DataModel.IsRegisterDeviceTokenAPICall = false;
                            }
                            // Checked again after the awaited web calls above; a lost connection
                            // at this point shows a two-second warning instead of navigating.
                            if (CrossConnectivity.Current.IsConnected)
                            {
                                if (DataModel.userdetails != null)
                                {

                                    // Three exits. IsSingleUpdateNotify fetches page 1 of the
                                    // landing list and pushes the detail page onto the current
                                    // stack. IsLoginFromMyappPage makes MyAppsPage the new root
                                    // and clears that flag. Otherwise the master-detail page
                                    // becomes the root. The last two replace
                                    // Application.Current.MainPage, which discards whatever stack
                                    // was showing.
                                    if (App.IsSingleUpdateNotify)
                                    {
                                        // curLoginDateTime is stamped from the device clock before
                                        // the request is built.
                                        DataModel.userdetails.Table[0].curLoginDateTime = DateTime.Now;
                                        var model = new LandingPageReq();
                                        // UserId falls back to 0 when User_ID is empty, so ""
                                        // gives 0 and "42" gives 42. A non-numeric ID makes
                                        // Convert.ToInt32 throw, which lands in the catch.
                                        model.mobileAttributes.UserId = DataModel.userdetails.Table == null || string.IsNullOrEmpty(DataModel.userdetails.Table[0].User_ID) ? 0 : Convert.ToInt32(DataModel.userdetails.Table[0].User_ID);
                                        model.mobileAttributes.DeviceType = Device.Idiom == TargetIdiom.Phone ? "Phone" : "Tab";
                                        // Any platform other than iOS is reported as Android.
                                        model.mobileAttributes.DeviceOS = Device.RuntimePlatform == "iOS" ? "iOS" : "Android";
                                        // Convert.ToInt32 gives 0 for a null designation and
                                        // throws on non-numeric text.
                                        model.mobileAttributes.UserDesignation = Convert.ToInt32(DataModel.userdetails.Table[0].User_Designation);
                                        model.mobileAttributes.PageNo = 1;
                                        // SessionID comes from the first row of Table1, a second
                                        // table in the same IsValidUser result.
                                        model.mobileAttributes.SessionID = DataModel.userdetails.Table1[0].SessionID;
                                        model.mobileAttributes.TokenID = DataModel.Token;
                                        model.appName = "";
                                        // The return value is not used here; the detail page is
                                        // pushed once the call completes.
                                        await WebServiceMethods.GetAppLandingPageLists(model);
                                        await App.Current.MainPage.Navigation.PushAsync(new AppLandingDetailPage(null, ""));
                                    }
                                    else if (App.IsLoginFromMyappPage)
                                    {
                                        // Orientation is a static setting on HorizontalList, set
                                        // to vertical before the new root page is built.
                                        HorizontalList.ListOrientation = StackOrientation.Vertical;
                                        App.Navigationpage = new NavigationPage(new MyAppsPage());
                                        App.Navigationpage.BarBackgroundColor = Color.FromHex("#1071AB");
                                        App.Navigationpage.BarTextColor = Color.White;
                                        Application.Current.MainPage = App.Navigationpage;
                                        // Cleared so the next login takes the master-detail route
                                        // unless the flag is set again.
                                        App.IsLoginFromMyappPage = false;
                                    }
                                    else
                                    {
                                        HorizontalList.ListOrientation = StackOrientation.Vertical;
                                        App.Navigationpage = new NavigationPage(new ZENSANIAMasterDetailPage());
                                        App.Navigationpage.BarBackgroundColor = Color.FromHex("#1071AB");
                                        App.Navigationpage.BarTextColor = Color.White;
                                        Application.Current.MainPage = App.Navigationpage;
                                    }
                                }
                                else
                                {
                                    await Application.Current.MainPage.Navigation.PopPopupAsync();

                                    await Application.Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Internal Server Error", null, "Ok", 0, true, TextAlignment.Center));
                                }
                            }
                            else
                            {
                                await Application.Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("Alert", null, "Please check your internet connection", null, ""));
                                await Task.Delay(2000);
                                await Application.Current.MainPage.Navigation.PopPopupAsync();
                            }
                        }
                        else
                        {
                            // Pops the top popup first, then shows the server-error popup in its
                            // place.
                            await Application.Current.MainPage.Navigation.PopPopupAsync();
                            await Application.Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Internal Server Error", null, "Ok", 0, true, TextAlignment.Center));
                        }
                    }
                }
                else
                {
                        await Application.Current.MainPage.Navigation.PopPopupAsync();

                        await Application.Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Please check your internet connection", null, "Ok", 0, true, TextAlignment.Center));
                }
            }
            catch (Exception ex)
            {
                // Shown as the other failures here are; a throw would leave this async void method
                // and end the app.
                await Application.Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Internal Server Error", null, "Ok", 0, true, TextAlignment.Center));
            }
        }
        /// <summary>
        /// Pops two pages from App.Navigationpage when isNavFromMainPage is set, otherwise one. The
        /// PopAsync tasks are started without await, and the catch discards any exception.
        /// </summary>
        public void NavigateToBackPage(bool isNavFromMainPage = false)
        {
            try
            {
                if (isNavFromMainPage)
                {
                    App.Navigationpage.PopAsync();
                    App.Navigationpage.PopAsync();
                }
                else
                {
                    App.Navigationpage.PopAsync();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Maps a page name to a new page pushed onto App.Navigationpage, and names not listed do
        /// nothing. isNavFromMainPage is passed to every page except ChangePinPage, and the catch
        /// discards push failures.
        /// </summary>
        public async void NavigateToPage(string pageName, bool isNavFromMainPage = false)
        {
            try
            {
                switch (pageName)
                {
                    case "LoginPage":
                        await App.Navigationpage.PushAsync(new LoginPage(isNavFromMainPage));
                        break;
                    case "EmailRegistrationPage":
                        await App.Navigationpage.PushAsync(new EmailRegistrationPage("Welcome", isNavFromMainPage));
                        break;
                    case "SetPinPage":
                        await App.Navigationpage.PushAsync(new SetPinPage(isNavFromMainPage));
                        break;
                    case "SetOtpPage":
                        await App.Navigationpage.PushAsync(new SetOtpPage(isNavFromMainPage));
                        break;
                    case "ChangePinPage":
                        await App.Navigationpage.PushAsync(new ChangePinPage());
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
