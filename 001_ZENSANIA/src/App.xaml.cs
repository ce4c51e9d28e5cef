/*
 * Boots the app and holds the static state its pages share. The constructor seeds a placeholder
 * guest user in DataModel and shows the master-detail page inside a NavigationPage, or shows the
 * PIN page for a non-guest. It then hooks the App's two handlers to the platform IDownloader.
 * Download progress and completion events update the matching entries in the static
 * appUpdateStatus list and publish them through MessagingCenter. On completion the install is
 * reported to the server and the entry is dropped. The static login and logout methods, and
 * GetUserDetailsApplandingLists after token validation, switch between guest and signed-in state
 * by rebuilding DataModel.userdetails and replacing MainPage.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZENSANIA.DependencyServices;
using ZENSANIA.DependencyImpl;
using ZENSANIA.Models.ServiceModel;
using PinAuthentication.Encryption;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using ZENSANIA.ViewModel;
using Rg.Plugins.Popup.Extensions;
using PinAuthentication.Models;
using ZENSANIA.Service;
using ZENSANIA.Service.WebService;
using ZENSANIA.Model;
using ZENSANIA.Helpers;
using PinAuthentication.Views;
using ZENSANIA.Views;
using PinAuthentication.Service.NavigationService;
using ZENSANIA.Views.Base;
using ZENSANIA.Controls;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Pages;
using Plugin.Connectivity.Abstractions;
using Newtonsoft.Json;
using PinAuthentication.DependencyServices;
using Xamarin.Essentials;
using System.IO;

namespace ZENSANIA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        #region SingleApp install

        /// <summary>
        /// Read by both download handlers. While true, progress updates are broadcast to
        /// subscribers. A failed download also keeps its entry in appUpdateStatus so the detail
        /// screen can show "Install Failed"; when false, that entry is removed instead.
        /// </summary>
        public static bool IsAppDetailScreen = false;

        //For PlayStore
        public static List<AppPackages> appPackages = null;

        /// <summary>
        /// When true, GetUserDetailsApplandingLists loads the first landing page and pushes
        /// AppLandingDetailPage on top of the current page. When false, it rebuilds the
        /// master-detail root.
        /// </summary>
        public static bool IsSingleUpdateNotify = false;

        //For Status Messages

        public static List<AppUpdateStatus> appUpdateStatus = new List<AppUpdateStatus>();
        //Single app

        public static int AppIDNotify = 0;
        /// <summary>
        /// Set on iOS by OnFileDownloaded 25 s after a successful install report. On iOS, OnResume
        /// sends "UpdateInstallStatus" only while this is true, then clears it. Android sends that
        /// message on every resume.
        /// </summary>
        public static bool IsiOSAppBackground = false;
        /// <summary>
        /// Progress events are applied only when their DetailID equals this value, and then only to
        /// appUpdateStatus entries whose ID equals it. Other progress events are ignored.
        /// </summary>
        public static int AppDetailID = 0;


        #endregion

        #region Initialzing Varibales
        public static bool IsAlreadyCalled = false;
        /// <summary>
        /// Replaced whenever the root page is rebuilt: in the constructor's guest branch, in
        /// NewLogOutClickedAsync and in GetUserDetailsApplandingLists. LogInClickedAsync pushes the
        /// PIN page onto this instance, not onto the navigation it is given.
        /// </summary>
        public static NavigationPage Navigationpage = new NavigationPage();
        public static MasterDetailPage MasterNavigationpage = new MasterDetailPage();
        public static bool IsDetailRefresh = false;
        public static bool ISUninstall = false;
        /// <summary>
        /// Starts true, so a fresh App goes down the guest branch of the constructor.
        /// NewLogOutClickedAsync sets it back to true.
        /// </summary>
        public static bool ISGuestUser = true;
        public static bool ISShowLoginPoPUp = true;
        public static bool ISShowUpdatePoPUp = true;
        public static bool ISMandatoryUpdate = true;
        public static bool ISLoginClicked = false; 

        /// <summary>
        /// Picks the progress label for entries not flagged by UpdatedPushNotification. For
        /// example, at 40 %, true gives "Updating 40%" and false gives "Installing 40%".
        /// </summary>
        public static bool isUpdate = false;

        public static bool IsLoginFromMyappPage = false;

        /// <summary>
        /// Copied into PinDataModel once, in the constructor. A value set after the App is built is
        /// not passed on by this code.
        /// </summary>
        public static int ScreenWidth { get; set; }

        public static int ScreenHeight { get; set; }

        public static bool IsServerIssue = false;

        public static bool IsServerDownIssue = false;

        public string selectedtimezone { get; set; }

         //To enable PlayStore Integration
        public static bool IsFromPlayStore = false;
        /// <summary>
        /// LogInClickedAsync clears this flag and IsFromPlayStore before it opens the PIN page.
        /// </summary>
        public static bool IsFromPlayStore_new = false;


        /// <summary>
        /// Holds the result of the last confirmation dialog in LogOutClickedAsync. Because it is
        /// static, the result outlives the call.
        /// </summary>
        public static bool answer = false;

        /// <summary>
        /// Resolved from DependencyService in each constructor run and shared by every App
        /// instance. LogOutClickedAsync cancels downloads through its own DependencyService lookup.
        /// </summary>
        public static IDownloader downloader;

        /// <summary>
        /// The App whose handlers are attached to the downloader.
        /// </summary>
        static App downloaderApp;
        #endregion

        #region Properties
        public static GetLocalAppData getLocalAppData;

        public static string AppVersionName
        {
            get; set;
        }

        public static string AppTheme
        {
            get; set;
        }
        #endregion

        #region Model Declaration
        public static AppLandingPageViewModel appLandingPageViewModel;
        /// <summary>
        /// NewLogOutClickedAsync sets this to null so no view model from the signed-in session is
        /// reused.
        /// </summary>
        public static MyAppsViewModel myAppsViewModel;
        #endregion

        /// <summary>
        /// Points at the most recently constructed App.
        /// </summary>
        public static App AppInstance;


        #region Constructor
        /// <summary>
        /// Runs in a fixed order: the XAML is loaded first, then the screen size is copied, then
        /// the root page is chosen, and only then is the downloader wired. An exception anywhere
        /// skips the remaining steps and ends in the outer catch, which shows an error popup.
        /// </summary>
        public App()
        {
            try
            {
                InitializeComponent();

                PinDataModel.ScreenWidth = ScreenWidth;
                PinDataModel.ScreenHeight = ScreenHeight;

                getLocalAppData = new GetLocalAppData();

                AppInstance = this;

                try
                {
                    if (ISGuestUser == true)
                    {
                        // DataModel.GetDataModel is called before the token and user fields below
                        // are assigned.
                        ZENSANIA.Model.DataModel.GetDataModel();
                        ZENSANIA.Model.DataModel.Token = "";
                        ZENSANIA.Model.ServiceModel.Table1 table1 = new ZENSANIA.Model.ServiceModel.Table1();
                        ZENSANIA.Model.ServiceModel.Table table = new ZENSANIA.Model.ServiceModel.Table();

                        // The placeholder user has exactly one Table1 row, with an empty
                        // SessionID, and one Table row, with User_ID "0" and User_Designation "0".
                        // Code that reads Table[0] or Table1[0] therefore finds a row even for a
                        // guest.
                        ZENSANIA.Model.DataModel.userdetails = new ZENSANIA.Model.ServiceModel.UserDetails();
                        ZENSANIA.Model.DataModel.userdetails.Table1.Add(table1);
                        ZENSANIA.Model.DataModel.userdetails.Table1[0].SessionID = "";
                        ZENSANIA.Model.DataModel.userdetails.Table.Add(table);
                        ZENSANIA.Model.DataModel.userdetails.Table[0].User_ID = "0";
                        ZENSANIA.Model.DataModel.userdetails.Table[0].User_Designation = "0";
                        // Each path that resets to a guest or logs out also puts the horizontal
                        // list back to vertical.
                        HorizontalList.ListOrientation = StackOrientation.Vertical;

                        // The master-detail page is wrapped in a NavigationPage whose bar colours
                        // are set here. NewLogOutClickedAsync and GetUserDetailsApplandingLists
                        // repeat the same three settings.
                        Navigationpage = new NavigationPage(new ZENSANIAMasterDetailPage());
                        Navigationpage.BarBackgroundColor = Color.FromHex("#1071AB");
                        Navigationpage.BarTextColor = Color.White;
                        Current.MainPage = Navigationpage;

                    }
                    else
                    {
                        // A non-guest starts on the PIN page, and Navigationpage keeps its default
                        // empty instance.
                        MainPage = new MainPinPage(false);
                    }

                }
                catch (Exception ex)
                {
                    // Passes the error to the outer catch. The downloader wiring below is then
                    // skipped, and the generic error popup is shown.
                    throw ex;
                }
 
                // On iOS the handlers are only added, with no earlier ones removed first. Only the
                // Android branch detaches the previous App's handlers.
                if (Device.OS == TargetPlatform.iOS)
                {
                    downloader = DependencyService.Get<IDownloader>();
                    downloader.OnFileDownloaded += OnFileDownloaded;
                    downloader.OnFileDownloadProgress += Downloader_OnFileDownloadProgress;
                }
                else
                {
                    downloader = DependencyService.Get<IDownloader>();
                    // Remove the handlers of the App that added them last before adding this
                    // one's, so that, if DependencyService hands back the same downloader to a
                    // later App instance (the activity recreated), each event reaches one App and
                    // not two. Removing a handler that was never attached does nothing.
                    downloader.OnFileDownloaded -= (downloaderApp ?? this).OnFileDownloaded;
                    downloader.OnFileDownloadProgress -= (downloaderApp ?? this).Downloader_OnFileDownloadProgress;
                    // Recorded between the removal and the addition, so the next App detaches
                    // exactly the two handlers added below.
                    downloaderApp = this;
                    downloader.OnFileDownloaded += OnFileDownloaded;
                    downloader.OnFileDownloadProgress += Downloader_OnFileDownloadProgress;
                }

            }
            catch (Exception ex)
            {
                _ = ex;

                // Queued to the main thread, so the popup is pushed after the constructor has
                // returned. It then stays up for 2 s before it is popped.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please try again later", null));
                    await Task.Delay(2000);
                    await Current.MainPage.Navigation.PopPopupAsync();
                });
            }
        }

        #endregion

        #region File download and Install Code

        /// <summary>
        /// Method To Download Progress of Apk
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private  async void Downloader_OnFileDownloadProgress(object sender, DownloadProgressEventArgs e)
        {
            try
            {
                // Offline progress events mark each matching entry "Install Failed" for 4 s and
                // then "Install". Nothing is broadcast in that case. As an async void handler, it
                // returns to the downloader at its first await, while the 4 s wait is still
                // running.
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    // Both the event and the list entry must carry AppDetailID, so progress for
                    // any other download is dropped.
                    if (e.DetailID == AppDetailID && appUpdateStatus != null && appUpdateStatus.Count > 0)
                    {
                        for (int i = 0; i < appUpdateStatus.Count; i++)
                        {
                            if (appUpdateStatus[i].ID == AppDetailID)
                            {
                                // Entries flagged by a push notification always read "Updating
                                // n%". Otherwise isUpdate chooses the word. For example, flag
                                // false, isUpdate false and 75 % gives "Installing 75%".
                                if (appUpdateStatus[i].UpdatedPushNotification == false)
                                {
                                    if (isUpdate == true)
                                    {
                                        appUpdateStatus[i].InstallStstus = "Updating " + e.progressPercentage.ToString() + "%";
                                    }
                                    else
                                    {
                                        appUpdateStatus[i].InstallStstus = "Installing " + e.progressPercentage.ToString() + "%";
                                    }
                                }
                                else
                                {
                                    appUpdateStatus[i].InstallStstus = "Updating " + e.progressPercentage.ToString() + "%";
                                }
                                   
                                // The status text on the entry is updated either way. Only the
                                // detail screen is sent the MessagingCenter update.
                                if(IsAppDetailScreen == true)
                                 MessagingCenter.Send<App, AppUpdateStatus>(this, "UpdatePorgressInstallStatus", appUpdateStatus[i]);
                                Console.WriteLine("##########################  " + e.progressPercentage.ToString() + " ########################################");
                            }
                        }
                    }
                }
                else
                {
                    // Here entries are matched on AppDetailID alone; the event's DetailID is not
                    // checked.
                    for (int i = 0; i < appUpdateStatus.Count; i++)
                    {
                        if (appUpdateStatus[i].ID == AppDetailID)
                        {
                            appUpdateStatus[i].InstallStstus = "Install Failed";
                            await Task.Delay(4000);
                            appUpdateStatus[i].InstallStstus = "Install";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _ = ex;

                // Uses this App's MainPage rather than Application.Current. The popup shows for 2
                // s.
                await MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please try again later", null));
                await Task.Delay(2000);
                await MainPage.Navigation.PopPopupAsync();
            }
        }

        /// <summary>
        /// Method to called once Apk Download Completed and send api call to update the status to server
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private  async void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            try
            {
                // A saved file is reported to the server. A failed save marks the entry whose ID
                // equals e.UserState as failed.
                if (e.FileSaved)
                {
                    for (int i = 0; i < appUpdateStatus.Count; i++)
                    {
                        // Completed downloads are matched to entries by comparing e.UserState with
                        // the entry ID.
                        if (e.UserState == appUpdateStatus[i].ID)
                        {
                            // Offline, nothing is reported and the entry keeps its current status
                            // text.
                            if (CrossConnectivity.Current.IsConnected == true)
                            {                               
                                // The install report carries the user, the app ID as a string, the
                                // entry's version, the fixed status "Installed", the platform and
                                // the device idiom. Any idiom other than Phone is sent as "Tab".
                                UpdateUserApp updateAppStatus = new UpdateUserApp();
                                updateAppStatus.appBase = new AppBase();
                                updateAppStatus.appBase.UserId = DataModel.userdetails.Table[0].User_ID;
                                updateAppStatus.appBase.AppId = Convert.ToString(appUpdateStatus[i].AppID);
                                updateAppStatus.appBase.AppCurrentVersion = appUpdateStatus[i].AppCurrentVersion;
                                updateAppStatus.appBase.AppStatus = "Installed";
                                updateAppStatus.appBase.AppRequest = "ZENSANIA";
                                updateAppStatus.appBase.DeviceOS = Device.RuntimePlatform == "iOS" ? "iOS" : "Android";
                                updateAppStatus.appBase.DeviceType = Device.Idiom == TargetIdiom.Phone ? "Phone" : "Tab";                               
                                // appVersionStatus is set to false only for updates that came from
                                // a push notification; otherwise it keeps its default.
                                if (appUpdateStatus[i].UpdatedPushNotification == true)
                                {
                                    updateAppStatus.appVersionStatus = false;
                                }
                                // The returned string is stored as the download count. A null
                                // result leaves the entry and the landing list unchanged, and
                                // nothing is broadcast.
                                string noOfDowns = await WebServiceMethods.UpdateUserAppStatus(updateAppStatus);

                                if (noOfDowns != null)
                                {
                                    // Marks the first landing-list app whose App_ID equals the
                                    // reported ID as installed, and clears its push flag, so the
                                    // landing pages stop offering the update.
                                    if (DataModel.AppLandingPageLists != null && DataModel.AppLandingPageLists.Count > 0)
                                    {
                                        for (int i1 = 0; i1 < DataModel.AppLandingPageLists.Count; i1++)
                                        {
                                            if (updateAppStatus.appBase.AppId == DataModel.AppLandingPageLists[i1].App_ID)
                                            {
                                                DataModel.AppLandingPageLists[i1].UserAppStatus = "True";
                                                if (DataModel.AppLandingPageLists[i1].UpdatedPushNotification == true)
                                                {
                                                    DataModel.AppLandingPageLists[i1].UpdatedPushNotification = false;
                                                }
                                                break;
                                            }
                                        }
                                    }

                                    // The final label is "Installed" for a plain install and
                                    // "Updated" for a push-notified update. On iOS the label is
                                    // always "Installed".
                                    if (appUpdateStatus[i].UpdatedPushNotification == false)
                                    {
                                        appUpdateStatus[i].InstallStstus = "Installed";
                                    }
                                    else
                                    {
                                        appUpdateStatus[i].InstallStstus = "Updated";
                                        if (Device.OS == TargetPlatform.iOS)
                                        {
                                            appUpdateStatus[i].InstallStstus = "Installed";
                                        }
                                    }
                                    appUpdateStatus[i].NoofDownload = noOfDowns;

                                    if(appUpdateStatus != null && appUpdateStatus.Count > 0 && appUpdateStatus[i] != null)
                                    MessagingCenter.Send<App, AppUpdateStatus>(this, "UpdatePorgressInstallStatus", appUpdateStatus[i]);
                                    ServiceConstants.NotificationAppID = "UpdateInstall";
                                    // Keep the final status on screen for 3 s, then drop the entry
                                    // and send "ChangeInstallStatus" so pages rebuild from the
                                    // shorter list.
                                    // The entry is held before the wait, as the list can change meanwhile.
                                    var finished = appUpdateStatus[i];
                                    await Task.Delay(3000);
                                    // Removed by reference, so if the entry has already left the
                                    // list, Remove finds nothing and the list is unchanged.
                                    if (appUpdateStatus != null && appUpdateStatus.Count > 0 && finished != null)
                                        appUpdateStatus.Remove(finished);
                                    MessagingCenter.Send<App>(this, "ChangeInstallStatus");

                                    // On iOS there is a further 25 s wait, after which
                                    // "DownloadComplete" is sent. The flag is then set so the next
                                    // OnResume asks pages to refresh their install status.
                                    if (Device.OS == TargetPlatform.iOS)
                                    {
                                        await Task.Delay(25000);
                                        MessagingCenter.Send<App>(this, "DownloadComplete");
                                        IsiOSAppBackground = true;
                                    }
                                }
                            }          
                        }
                    }
                }
                else
                {
                    // Only the first matching entry is handled, because both branches break. The
                    // server-issue alert is awaited before the entry is broadcast or removed.
                    if (appUpdateStatus != null && appUpdateStatus.Count > 0)
                    {
                        for (int i = 0; i < appUpdateStatus.Count; i++)
                        {
                            if (appUpdateStatus[i].ID == e.UserState)
                            {
                                appUpdateStatus[i].InstallStstus = "Install Failed";

                                // Logged through App Center Analytics, which OnStart starts.
                                Analytics.TrackEvent("The Apk is not available on the Server.", null);
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("ZENSANIA", "There is some server issue. Please try again later", "OK");

                                if (IsAppDetailScreen)
                                {
                                    if (appUpdateStatus != null && appUpdateStatus.Count > 0 && appUpdateStatus[i] != null)
                                        MessagingCenter.Send<App, AppUpdateStatus>(this, "UpdatePorgressInstallStatus", appUpdateStatus[i]);
                                    break;
                                }
                                else
                                {
                                    if (appUpdateStatus != null && appUpdateStatus.Count > 0 && appUpdateStatus[i] != null)
                                        appUpdateStatus.Remove(appUpdateStatus[i]);
                                    break;
                                } 
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures here are swallowed with no popup, unlike the other handlers in this
                // class.
                _ = ex;
            } 

        }

        #endregion

        #region Logout method  
        /// <summary>
        /// Method To handle Logout 
        /// </summary>
        public static async void LogOutClickedAsync(ContentPage currentApp, INavigation navigation)
        {
            try
            {
                // Offline, only a 3 s connection alert is shown and no state changes.
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    // On the landing page this asks to exit and closes the app through
                    // IAuthAppClose. No server call is made and the user's data is not cleared.
                    if (currentApp is AppLandingPage)
                    {
                        answer = await currentApp.DisplayAlert("ZENSANIA", "Are you sure you want to exit?", "Yes", "No");                       
                        if (answer)
                        {
                            DependencyService.Get<IAuthAppClose>().CloseApp();
                            HorizontalList.ListOrientation = StackOrientation.Vertical;

                        }
                    }
                    else
                    {
                        answer = await currentApp.DisplayAlert("Logout", "Are you sure Do you want to Logout?", "Ok", "Cancel");
                        if (answer)
                        {
                            if (DataModel.userdetails != null)
                            {
                                HorizontalList.ListOrientation = StackOrientation.Vertical;
                                // The loading popup stays up during the server call. Both the
                                // success and the failure paths pop it.
                                await navigation.PushPopupAsync(new AuthLoadingPopup(null, "Logging out..."));

                                // SessionID must parse as an Int32. Text that is not a number
                                // throws and ends in the generic error popup. LoginDateTime is sent
                                // as year-month-day with no time of day.
                                string value = await WebServiceMethods.LogoutApp(new AppLogoutReq()
                                {
                                    baseInfo =
                                    {
                                        SessionID = Convert.ToInt32(DataModel.userdetails.Table1[0].SessionID),
                                        TokenID = DataModel.Token,
                                        TimeOutInterval = 20,
                                        LoginDateTime = DataModel.userdetails.Table[0].curLoginDateTime.ToString("yyyy-MM-dd"),
                                        IsSignOut = "true",
                                    },
                                    NTLoginId = DataModel.userdetails.Table[0].User_GlobalID
                                });
                                // Any non-empty response counts as a successful logout. A null or
                                // empty response shows "Internal Server Error" and leaves the user
                                // signed in.
                                if (!string.IsNullOrEmpty(value))
                                {
                                    await navigation.PopPopupAsync();
                                    // The auth navigation runs before the success popup is pushed,
                                    // so the popup appears over the page it leads to.
                                    NavigateAuthPage.NavigateTo(4, navigation);
                                    await navigation.PushPopupAsync(new AuthAlertPopup("Logout", null, "Logged out successfully", null));
                                    DataModel.AppLandingPageLists = new List<ZENSANIA.Models.ServiceModel.Apps>();
                                    DataModel.AppLandingdetailPageData = new ZENSANIA.Models.ServiceModel.AppDetailpage();

                                    // Downloads are cancelled only when status entries exist. The
                                    // list is then replaced by a new instance, so any code still
                                    // holding the old list keeps the old entries.
                                    if (appUpdateStatus != null && appUpdateStatus.Count > 0)
                                    {
                                        DependencyService.Get<IDownloader>().CancelDownload();
                                        appUpdateStatus = new List<AppUpdateStatus>();
                                    }

                                    await Task.Delay(3000);
                                    await navigation.PopPopupAsync();
                                }
                                else
                                {
                                    await navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Internal Server Error", null, "Ok", 0, true));
                                    await Task.Delay(3000);
                                    await navigation.PopPopupAsync();
                                    // Then the "Logging out..." popup under the alert.
                                    await navigation.PopPopupAsync();
                                }
                            }
                            else
                            {
                                // Reached when there is no user data: the popup shows for 3 s and
                                // nothing else changes.
                                await navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "ZENSANIA on logout", null, "OK", 0, true));
                                await Task.Delay(3000);
                                await navigation.PopPopupAsync();
                            }
                        }

                    }
                }
                else
                {
                    await navigation.PushPopupAsync(new AuthAlertPopup("Alert", null, "Please check your internet connection", null));
                    await Task.Delay(3000);
                    await navigation.PopPopupAsync();
                }
            }
            catch (Exception ex)
            {
                _ = ex;

                // Any exception, including a SessionID that will not parse, ends here. The loading
                // popup pushed earlier is not popped on this path.
                await Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please try again later", null));
                await Task.Delay(2000);
                await Current.MainPage.Navigation.PopPopupAsync();
            }
        }

        /// <summary>
        /// Clears both PlayStore flags, then pushes a fresh PIN page onto the static
        /// Navigationpage. Offline, it shows only a 3 s connection alert.
        /// </summary>
        public static async void LogInClickedAsync(INavigation navigation)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    IsFromPlayStore = false;
                    IsFromPlayStore_new = false;
                    await Navigationpage.PushAsync(new MainPinPage(false));
                }
                else
                {
                    await navigation.PushPopupAsync(new AuthAlertPopup("Alert", null, "Please check your internet connection", null));
                    await Task.Delay(3000);
                    await navigation.PopPopupAsync();
                }
            }
            catch (Exception ex)
            {
                _ = ex;

                await Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please try again later", null));
                await Task.Delay(2000);
                await Current.MainPage.Navigation.PopPopupAsync();
            }
        }

        /// <summary>
        /// Signs out locally with no server call. It rebuilds the same guest placeholder user as
        /// the constructor and replaces MainPage with a new master-detail navigation page, which
        /// drops the old back stack. Offline, it shows an alert and leaves all state as it was.
        /// </summary>
        public static async void NewLogOutClickedAsync(INavigation navigation)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    myAppsViewModel = null;
                    ISGuestUser = true;
                    DataModel.AppLandingPageLists = new List<ZENSANIA.Models.ServiceModel.Apps>();
                    DataModel.AppLandingdetailPageData = new ZENSANIA.Models.ServiceModel.AppDetailpage();
                    DataModel.AppLandingPageLists.Clear();
                    // The search results are a static list on the view model, so they are cleared
                    // here to keep them out of the guest session.
                    AppLandingPageViewModel.SearchedAppLandingLists.Clear();
                    DataModel.userdetails = null;
                    DataModel.Token = "";
                    ZENSANIA.Model.ServiceModel.Table1 table1 = new ZENSANIA.Model.ServiceModel.Table1();
                    ZENSANIA.Model.ServiceModel.Table table = new ZENSANIA.Model.ServiceModel.Table();

                    DataModel.userdetails = new ZENSANIA.Model.ServiceModel.UserDetails();
                    DataModel.userdetails.Table1.Add(table1);
                    DataModel.userdetails.Table1[0].SessionID = "";
                    DataModel.userdetails.Table.Add(table);
                    DataModel.userdetails.Table[0].User_ID = "0";
                    DataModel.userdetails.Table[0].User_Designation = "0";
                    HorizontalList.ListOrientation = StackOrientation.Vertical;
                    // The previous navigation page is discarded, not reused, before a new root is
                    // built.
                    Navigationpage = null;
                    Navigationpage = new NavigationPage(new ZENSANIAMasterDetailPage());
                    Navigationpage.BarBackgroundColor = Color.FromHex("#1071AB");
                    Navigationpage.BarTextColor = Color.White;
                    Current.MainPage = Navigationpage;
                }
                else
                {
                    await navigation.PushPopupAsync(new AuthAlertPopup("Alert", null, "Please check your internet connection", null));
                    await Task.Delay(3000);
                    await navigation.PopPopupAsync();
                }
            }
            catch (Exception ex)
            {
                _ = ex;

                await Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please try again later", null));
                await Task.Delay(2000);
                await Current.MainPage.Navigation.PopPopupAsync();
            }
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Starts App Center with Analytics and Crashes. Both are used later, by
        /// Analytics.TrackEvent in OnFileDownloaded and by Crashes.TrackError in
        /// GetUserDetailsApplandingLists.
        /// </summary>
        protected override void OnStart()
        {   
            AppCenter.Start("android={Your Android App secret here};" + "uwp={Your UWP App secret here};" + "ios={Your iOS App secret here};",
                  typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
        }

        //Method To update Install status on User resume the  after user Install the app and come to ZENSANIA
        protected override async void OnResume()
        {
            try
            {
                // iOS sends "UpdateInstallStatus" once per flagged background period, while
                // Android sends it on every resume.
                if (Device.OS == TargetPlatform.iOS)
                {
                    if (IsiOSAppBackground)
                    {
                        MessagingCenter.Send<App>(this, "UpdateInstallStatus");
                        IsiOSAppBackground = false;
                    }
                }
                else
                {
                    MessagingCenter.Send<App>(this, "UpdateInstallStatus");
                }
            }
            catch (Exception ex)
            {
                _ = ex;

                // As in the other handlers, the error popup shows for 2 s before it is popped.
                await Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please try again later", null));
                await Task.Delay(2000);
                await Current.MainPage.Navigation.PopPopupAsync();
            }
        }
        #endregion

        #region Methodc called in App Startup to handle Application Homepage 

        public async Task<bool> CheckAppVersion()
        {
            bool isVersionTrue = false;
            if (Device.OS == TargetPlatform.Android)
            {
                
            }

            return isVersionTrue;
        }

        public bool versioncheck;


        /// <summary>
        /// Awaits CheckAppVersion, stores the result in versioncheck, and returns it.
        /// </summary>
        public async Task<bool> CheckVersion()
        {
            versioncheck = await CheckAppVersion();
            return versioncheck;
        }

        /// <summary>
        /// Calling in App startup to set values to Application Model and navigate to respective Pages
        /// </summary>
        /// <param name="token"></param>
        public async void GetUserDetailsApplandingLists(string token)
        {
            try
            {
                // Needs both connectivity and a non-empty token. If either is missing, the method
                // returns without navigating or showing anything.
                if ((CrossConnectivity.Current.IsConnected == true) && !string.IsNullOrEmpty(token))
                {
                    // The landing data is reset and the token stored before validation, so a
                    // rejected token still leaves the lists empty.
                    DataModel.AppLandingPageLists = new List<ZENSANIA.Models.ServiceModel.Apps>();
                    DataModel.AppLandingdetailPageData = new ZENSANIA.Models.ServiceModel.AppDetailpage();
                    DataModel.Token = token;
                    // The validated user replaces the guest placeholder. A null result leaves
                    // userdetails null and the method ends with no navigation.
                    DataModel.userdetails = await WebServiceMethods.IsValidUser(token);
                    if (DataModel.userdetails != null)
                    {
                        string IsRegistered = Settings.IsRegistered;
                        // The device is registered only while the DataModel flag is set and
                        // Settings.IsRegistered holds a token. The flag is cleared after the call
                        // whatever RegisterDevice returns, so registration runs once per time the
                        // flag is set.
                        if (DataModel.IsRegisterDeviceTokenAPICall == true && (!string.IsNullOrEmpty(IsRegistered)))
                        {
                            //Register DeviceToken and call only one time after login success
                            ApplicationRegister applicationRegister = new ApplicationRegister();
                            Cryptography cry = new Cryptography();
                            // The device ID and the platform name are encrypted with
                            // PinDataModel.PublicKey. The registration token itself is sent as
                            // stored.
                            string deviceId = cry.OpenSSLEncrypt(PinDataModel.DeviceId, PinDataModel.PublicKey);
                            string platformId = cry.OpenSSLEncrypt(Device.RuntimePlatform, PinDataModel.PublicKey);
                            applicationRegister.deviceID = deviceId;
                            applicationRegister.devicePlatform = platformId;
                            applicationRegister.deviceRegistrationToken = Settings.IsRegistered;
                            applicationRegister.ntLoginID = DataModel.userdetails.Table[0].User_GlobalID;
                            
                            await WebServiceMethods.RegisterDevice(applicationRegister);
                            System.Console.WriteLine("###################################### Device Registered Successfully #############################");
                            DataModel.IsRegisterDeviceTokenAPICall = false;


                        }

                        if ((CrossConnectivity.Current.IsConnected == true) && DataModel.userdetails != null)
                        {
                            // The single-update path stamps the login time, which
                            // LogOutClickedAsync later sends as yyyy-MM-dd. It then requests page
                            // 1 of the landing list with an empty app name and pushes the detail
                            // page over the current root. It returns without rebuilding MainPage.
                            if (IsSingleUpdateNotify == true)
                            {
                                //Send appliclationId for Singleupdate notification
                               DataModel.userdetails.Table[0].curLoginDateTime = DateTime.Now;
                                LandingPageReq landingPageReq = new LandingPageReq()
                                {
                                    mobileAttributes =
                                    {
                                        UserId = DataModel.userdetails.Table == null || string.IsNullOrEmpty(DataModel.userdetails.Table[0].User_ID) ? 0 : Convert.ToInt32(DataModel.userdetails.Table[0].User_ID),
                                        DeviceType = Device.Idiom == TargetIdiom.Phone ? "Phone" : "Tab",
                                        DeviceOS = Device.RuntimePlatform == "iOS" ? "iOS" : "Android",
                                        UserDesignation = Convert.ToInt32(DataModel.userdetails.Table[0].User_Designation),
                                        PageNo = 1,
                                        SessionID = DataModel.userdetails.Table1[0].SessionID,
                                        TokenID = DataModel.Token
                                    },
                                    appName = ""
                                };
                                // The result is not assigned here; the detail page pushed next is
                                // built with null and an empty string.
                                await WebServiceMethods.GetAppLandingPageLists(landingPageReq);
                                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new AppLandingDetailPage(null, ""));

                                return;
                            }
                            else
                            {
                                // This rebuilds the same root as the constructor's guest branch,
                                // now for the validated user.
                                Navigationpage = new NavigationPage(new ZENSANIAMasterDetailPage());
                                Navigationpage.BarBackgroundColor = Color.FromHex("#1071AB");
                                Navigationpage.BarTextColor = Color.White;
                                Current.MainPage = Navigationpage;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reported as the other handlers here do; a throw would leave this async void
                // method and end the app.
                Crashes.TrackError(ex);
                await Current.MainPage.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please try again later", null));
                await Task.Delay(2000);
                await Current.MainPage.Navigation.PopPopupAsync();
            }
        }
        #endregion
    }
    /// <summary>
    /// Holds one package's name, title and install flag; the static appPackages list in App is
    /// typed on it.
    /// </summary>
    public class AppPackages
    {
        // Package(Application ID) or Package Name
        public string PackageName { get; set; }

        // Package(Application ID) or Package Title
        public string PackageTitle { get; set; }

        // Install status
        public bool IsInstalled { get; set; }
    }

    /// <summary>
    /// Holds an app's numeric ID, title and version string, each as a settable property.
    /// </summary>
    public class AppData
    {
        public int ID { get; set; }
        public string AppTitle { get; set; }
        public string AppVersion { get; set; }
    }

}
