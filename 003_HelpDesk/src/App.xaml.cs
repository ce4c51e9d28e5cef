/*
 * Application startup and lifecycle: the constructor picks the first page by whether a token is
 * stored, either the PIN page or the home page with a session check and region loading, then
 * starts a server app-version check that may show an update popup. OnSleep records when the app
 * went to the background and whether GPS was off. OnResume turns the elapsed time into minutes for
 * CheckSession, which logs out after 60 or more minutes or, on iOS, refreshes location once GPS is
 * back on. The static dateTime and the DataModel flags are the state these handlers share.
 */
using System;
using System.Collections.Generic;
using HelpDesk.Database;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Plugin.Geolocator;
using HelpDesk.Views;
using HelpDesk.Model;
using static HelpDesk.Model.DataModel;
using HelpDesk.Model.ServiceModel;
using HelpDesk.Miscellaneous;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Extensions;
using PinAuthentication.Views;
using PinAuthentication.Models;
using Xamarin.Essentials;


namespace HelpDesk
{
    public partial class App : Application
    {
        public static int ScreenWidth { get; set; }
        public static int ScreenHeight { get; set; }
        public static string AppVersionName { get; set; }
        public static bool ForceUpdateFlag = false;
        int ForceUpdate;
        /// <summary>
        /// Time of the last sleep; it starts at class load, so the check at launch sees close to
        /// zero minutes.
        /// </summary>
        public static DateTime dateTime = DateTime.Now;

        string Browse_URL = "";
        string registerPageTitle = "Welcome";

        AddressDatabase _database;

        public string selectedtimezone { get; set; }

        public App()
        {
            InitializeComponent();
            Device.SetFlags(new [] { "AppTheme_Experimental" });
            _database = new AddressDatabase();
            PinAuthentication.Models.PinDataModel.ScreenWidth = ScreenWidth;
            PinAuthentication.Models.PinDataModel.ScreenHeight = ScreenHeight;

            if (string.IsNullOrEmpty(DataModel.Token))
            {
                MainPage = new NavigationPage(new MainPinPage(false));
            }
            else
            {
                MainPage = new NavigationPage(new HelpDesk.Views.HomePage());
                // Convert.ToInt32 rounds to the nearest whole number, so 59.6 minutes becomes 60
                // and already counts as expired.
                int difference = Convert.ToInt32((DateTime.Now - dateTime).TotalMinutes);
                CheckSession(difference);
                SetHomePage();
            }
            
            // Not awaited, since a constructor can't await; the method catches its own exceptions.
            CheckAppVersion();
           
        }

        public async Task CheckAppVersion()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var req = new AppDetailsReqModel();
                    // iOS reports its build number, other platforms their version string.
                    req.CurrentVersion = Device.RuntimePlatform == "iOS" ?VersionTracking.CurrentBuild: VersionTracking.CurrentVersion;
                    req.Device_OS = Device.RuntimePlatform == "iOS" ? "iOS" : "Android";
                    req.AppName= "FentavioITHelp";
                    await CommonAlerts.ShowLoadingPopup("Please Wait...");
                    ForceUpdateResult response = await WebServiceMethods.CheckAppVersionAsync(req);
                    await CommonAlerts.HideLodingPopup();
                    // A literal "error" result sets ForceUpdate to 3 and shows only the alert,
                    // never the update popup.
                    if (response.ForceUpdateByAppNameResult == "error")
                    {
                        ForceUpdate = 3;
                        await CommonAlerts.ShowAlert("Alert", null, "Something went wrong.Please contact administrator.", null, "oK", 0, true);
                        return;
                    }
                    // An empty result leaves ForceUpdate at its earlier value, which is 0 on the
                    // first check; a non-empty one is read from the first table row.
                    if (!string.IsNullOrEmpty(response.ForceUpdateByAppNameResult))
                    {
                        ForceUpdateByAppNameResult result = JsonConvert.DeserializeObject<ForceUpdateByAppNameResult>(response.ForceUpdateByAppNameResult);                      
                        ForceUpdate = result.Table[0].ForceUpdate;
                        Browse_URL = result.Table[0].AppURL;
                    }
                    // Codes 1 and 2 open the same popup with the code passed in; any other value
                    // shows nothing.
                    if (ForceUpdate == 1)
                    {
                        await Application.Current.MainPage.Navigation.PushPopupAsync(new UpdateAppPopupPage(req.AppName, Browse_URL, ForceUpdate), true);
                    }
                    if (ForceUpdate == 2)
                    {
                        await Application.Current.MainPage.Navigation.PushPopupAsync(new UpdateAppPopupPage(req.AppName, Browse_URL, ForceUpdate), true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures, including a network error or a missing table row, are reported to App
                // Center and then shown to the user.
                Crashes.TrackError(ex);
                await CommonAlerts.ShowAlert("Alert", null, "Something went wrong.Please contact administrator.", null, "oK", 0, true);
            }
        }
        /// <summary>
        /// async void, so callers don't wait for the region lookup; with no stored region the home
        /// page data is left unchanged.
        /// </summary>
        public async void SetHomePage()
        {
            RegionDetails objRegionDetails = await _database.GetSelectedRegion();
            if (objRegionDetails != null)
            {
                HomePageDataModel.Region = "(" + objRegionDetails.RegionName + " Region)";
                HomePageDataModel.IntlNo = objRegionDetails.GlobalHelpdeskno;
                HomePageDataModel.HelpDeskNumber = objRegionDetails.HelpDeskNo;
                // The flag is only ever set to true here, never cleared.
                if (!string.IsNullOrEmpty(objRegionDetails.HelpDeskNo))
                {
                    HomePageDataModel.IsHelpNumberAvailable = true;
                }
            }
        }
        protected override void OnStart()
        {
            // When the connection comes back while no token is stored, the home page model prompts
            // for login, if that model exists yet.
            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {
                if(CrossConnectivity.Current.IsConnected && string.IsNullOrEmpty(HelpDesk.Model.DataModel.Token))
                {
                    if (HelpDesk.Model.DataModel.HomePageDataModel != null)
                    {
                        HelpDesk.Model.DataModel.HomePageDataModel.ShowLoginAlert();
                    }
                }
            };
        }

        protected override void OnSleep()
        {
            if (!CrossGeolocator.Current.IsGeolocationEnabled)
            {
                // Remembers that GPS was off, so CheckSession on iOS knows to fetch location again
                // after resume.
                DataModel.GpsPreviousState = false;
            }
            DataModel.IsSleepMode = true;
            dateTime = DateTime.Now;
        }

        protected override void OnResume()
        {
            // The static flag makes the next resume recheck the version once, then clears it.
            if(ForceUpdateFlag)
            {
                ForceUpdateFlag = false;
                CheckAppVersion();
            }
            // A resume that follows a dial action skips the session check, and the flag is reset
            // below in every case.
            if (!DataModel.IsDialClicked)
            {
                DataModel.IsSleepMode = false;
                if (!string.IsNullOrEmpty(HelpDesk.Model.DataModel.Token))
                {
                    int difference = Convert.ToInt32((DateTime.Now - dateTime).TotalMinutes);
                    CheckSession(difference);
                }
            }
            DataModel.IsDialClicked = false;
        }

        public async void CheckSession(int intval)
        {
           
            // intval is in minutes; 60 or more expires the session, e.g. sleep at 10:00 and resume
            // at 11:05 gives 65.
            if (intval >= 60)
            {
                // The login page shows before the server logout, even if that call fails or is
                // slow; the logout takes the token before it is cleared.
                PinAuthentication.Models.PinDataModel.IsSessionExpired = true;
                App.Current.MainPage = new NavigationPage(new LoginPage());
                var logout = WebServiceMethods.Logout();
                DataModel.Token = "";
                DataModel.IsLoggedIn = false;
                await logout;
            }
            else
            {
                if(Device.RuntimePlatform == "iOS")
                {
                    // Location is fetched only when GPS was off before and is now on with a
                    // connection; setting the flag stops it repeating on later resumes.
                    if (!DataModel.GpsPreviousState && CrossConnectivity.Current.IsConnected && CrossGeolocator.Current.IsGeolocationEnabled)
                    {
                        HelpDesk.Model.DataModel.HomePageDataModel.GetLocationDetails();
                        DataModel.GpsPreviousState = true;
                    }
                }
            }
        }
    }
}
