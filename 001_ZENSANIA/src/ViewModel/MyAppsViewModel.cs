/*
 * Runs a page that lists apps with pending updates and apps updated recently. It reloads the
 * landing page view model's data, copies each pending app into UpdatedAppList, prunes and loads
 * the stored recently-updated entries, and then sets the titles and visibility flags the page
 * binds to. Updating one app, or all of them, stores a recent entry, starts a download through
 * App.downloader and marks the rows as installing. On iOS a fixed delay then moves each row from
 * the pending list to the recent list. On Android, isAndroidIndividualUpdateEnable acts as a lock
 * while a download runs, and rows move only when AndroidUpdate or AndroidUpdateAll is called; the
 * second also walks a queue kept in androidAppTobeUpdated and the static appIndex.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ZENSANIA.Controls;
using ZENSANIA.DependencyServices;
using ZENSANIA.Helpers;
using ZENSANIA.Models.ServiceModel;
using ZENSANIA.Views.Base;
using PinAuthentication.Views;
using Plugin.Connectivity;
using Plugin.Settings;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZENSANIA.ViewModel
{
    public class MyAppsViewModel : BaseViewModel
    {
        #region Constructor

        /// <summary>
        /// Navigation of the hosting page, used both to push and pop popups and to pop or replace
        /// pages.
        /// </summary>
        INavigation _navigation;
        bool _IsUpdatedallVisible;
        /// <summary>
        /// Lock for Android downloads: while false, single updates and Update all return at once,
        /// and the Android back button shows an alert instead of leaving. It is set false when an
        /// Android download starts. It becomes true again in AndroidUpdate, at the end of the queue
        /// or on a failure in UpdateAndroidApp, and in RefreshData.
        /// </summary>
        public bool isAndroidIndividualUpdateEnable = true;
        /// <summary>
        /// The app whose Android download is running; AndroidUpdateAll looks up its row by App_ID
        /// to move it once the download finishes.
        /// </summary>
        public Apps android_app;

        /// <summary>
        /// Recent entry that belongs to android_app, added to RecentlyUpdatedAppList when that row
        /// is moved.
        /// </summary>
        public RecentlyUpdatedAppData android_recentlyUpdatedAppData;

        /// <summary>
        /// Prefixes for the list headings, which are followed by a count, e.g. "Updates Pending
        /// (3)".
        /// </summary>
        public static string UpdatedListTitle = "Updates Pending";
        public static string RecentrlyUpdatedListTitle = "Recently Updated";
        /// <summary>
        /// Queue of apps for Update all on Android, read at position appIndex by UpdateAndroidApp.
        /// </summary>
        List<Apps> androidAppTobeUpdated;
        /// <summary>
        /// This class only ever assigns false to it: in the constructor, in RefreshData and in
        /// AndroidUpdate.
        /// </summary>
        public bool DownloadForAndroidStarted = false;
        /// <summary>
        /// Wires the four commands to their handlers and gives both lists an empty collection
        /// before any data arrives. It then closes the top popup left on the main page and starts
        /// RefreshData. A constructor cannot await, and RefreshData is async void, so the
        /// constructor returns before the data has loaded.
        /// </summary>
        public MyAppsViewModel(INavigation _navigation)
        {
            try
            {
                DownloadForAndroidStarted = false;

                this._navigation = _navigation;

                UpdateTappedCommand = new Command<Apps>(a => UpdateTappedCommandHandle(a));

                UpdateallTappedCommand = new Command(() => UpdateallTappedCommandHandle());

                BackButtonClicked = new Command(() => BackButtonClickedAync());

                OpenTappedCommand = new Command<RecentlyUpdatedAppData>(a => OpenTappedCommandHandle(a));

                UpdatedAppList = new ObservableCollection<Apps>();

                isAndroidIndividualUpdateEnable = true;

                RecentlyUpdatedAppList = new ObservableCollection<RecentlyUpdatedAppData>();

                // Only the topmost popup is popped, and the pop is not awaited before RefreshData
                // pushes its own loading popup.
                if (PopupNavigation.Instance.PopupStack.Any() && App.Current.MainPage != null)
                {
                    App.Current.MainPage.Navigation.PopPopupAsync(true);
                }





                RefreshData();
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Shows a loading popup and asks the landing page view model to reload. On success it
        /// rebuilds both lists and closes the popup. On a false result or an exception it shows an
        /// error alert for two seconds, then closes the alert and the loading popup beneath it.
        /// Popups stack, so every branch pops as many popups as it pushed.
        /// </summary>
        public async void RefreshData()
        {
            try
            {
                await _navigation.PushPopupAsync(new AuthLoadingPopup(popupMessage: "Please Wait..."));

                // Only a result of true rebuilds the lists; any other result takes the error
                // branch.
                var isAPIsuccess = await App.appLandingPageViewModel.ReloadUpdatedData();
                if (isAPIsuccess == true)
                {
                    DownloadForAndroidStarted = false;


                    // The collection is replaced through the property setter rather than cleared,
                    // so the page is handed a fresh list.
                    UpdatedAppList = new ObservableCollection<Apps>();
                    // Successful loading releases the Android lock, so a refresh also re-enables
                    // updates.
                    isAndroidIndividualUpdateEnable = true;
                    foreach (Apps c in App.appLandingPageViewModel.UpdatedAppList)
                    {
                        // Each entry becomes a new Apps object with IsUpdateVisible true.
                        // InstallingText and IsInstallingTextVisible are not copied, so every row
                        // starts at their defaults, and Update all later treats a null
                        // InstallingText as not yet installing.
                        Apps updateApp = new Apps();

                        updateApp.APP_SIZE = c.APP_SIZE;
                        updateApp.App_ID = c.App_ID;
                        updateApp.App_logo = c.App_logo;
                        updateApp.APP_SIZE = c.APP_SIZE;
                        updateApp.APP_TITLE = c.APP_TITLE;
                        updateApp.Package_Name = c.Package_Name;
                        updateApp.App_URL = c.App_URL;
                        updateApp.App_CurrentVersion = c.App_CurrentVersion;
                        updateApp.IsAppPublic = c.IsAppPublic;
                        updateApp.IsUpdateVisible = true;

                        UpdatedAppList.Add(updateApp);
                    }

                    // Must follow the rebuild of UpdatedAppList, which it reads, and precede
                    // GetAllRecentItems. That way entries older than a day, and entries for apps
                    // that again have an update pending, are deleted before the list is shown.
                    RefreshRecentApps();
                    RecentlyUpdatedAppList = new ObservableCollection<RecentlyUpdatedAppData>();
                    var recentlyUpdated = LocalRecentlyUpdated.GetAllRecentItems();
                    // All three flags are turned on first; Set_UpdatedListTitle and
                    // Set_RecentListTitle below turn them off again for an empty list.
                    IsUpdatedAppListVisible = true;
                    IsRecentAppTitleVisible = true;
                    IsRecentlyAppListVisible = true;
                    if (recentlyUpdated != null)
                    {
                        foreach (RecentlyUpdatedAppData a in recentlyUpdated)
                        {
                            // The "Updated … ago" text is computed once, at load time, and does
                            // not change while the page stays open.
                            a.DateTimeTitle = GetUpdatedAppTime(a.UpdatedDate);
                            RecentlyUpdatedAppList.Add(a);
                            var time = a.UpdatedDate.Subtract(DateTime.Now);

                        }
                    }

                    Set_UpdatedListTitle();
                    Set_RecentListTitle();

                    // The Update all button appears only when an app is pending; for an empty list
                    // Set_UpdatedListTitle has already hidden it.
                    if (UpdatedAppList.Count > 0)
                    {
                        ShowUpdateAllBtn();
                    }

                    await _navigation.PopPopupAsync(true);
                }
                else
                {
                    // The alert goes on top of the loading popup, so the first pop below removes
                    // the alert.
                    await _navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false, TextAlignment.Center));
                    await Task.Delay(2000);
                    await _navigation.PopPopupAsync(true);
                    // Then the "Please Wait..." popup under the alert.
                    await _navigation.PopPopupAsync(true);
                }
            }
            catch (Exception ex)
            {
                // The failure may come before or after the loading popup closed, so the second pop
                // is made only if that popup is on top of the stack.
                await _navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false, TextAlignment.Center));
                await Task.Delay(2000);
                await _navigation.PopPopupAsync(true);
                // Then the "Please Wait..." popup, if the failure came before it was closed.
                if (PopupNavigation.Instance.PopupStack.LastOrDefault() is AuthLoadingPopup)
                    await _navigation.PopPopupAsync(true);
            }
        }
        /// <summary>
        /// Closes the master menu first. On Android it refuses to leave while the update lock is
        /// held and shows an alert for three seconds. Otherwise it pops this page when another page
        /// lies beneath it. At the root it builds a new navigation page around a new master-detail
        /// page and makes that the application's main page. The iOS branch is the same without the
        /// lock check.
        /// </summary>
        public async void BackButtonClickedAync()
        {
            try
            {
                App.MasterNavigationpage.IsPresented = false;
                if (Device.OS == TargetPlatform.Android)
                {
                    if (isAndroidIndividualUpdateEnable == false)
                    {
                        await _navigation.PushPopupAsync(new AuthAlertPopup("Alert", null, "Please wait, Installation is in progess.", null, "", 0, false, TextAlignment.Center));
                        await Task.Delay(3000);
                        await _navigation.PopPopupAsync(true);
                        return;
                    }
                    // A count above 1 means a page lies beneath this one; PopAsync is not awaited.
                    if (_navigation.NavigationStack.Count > 1)
                    {
                        _navigation.PopAsync();
                    }
                    else
                    {
                        _navigation.PopToRootAsync();
                        // A setting on the HorizontalList type itself, not on an instance, changed
                        // before the new main page is created.
                        HorizontalList.ListOrientation = StackOrientation.Vertical;
                        App.Navigationpage = new NavigationPage(new ZENSANIAMasterDetailPage());
                        App.Navigationpage.BarBackgroundColor = Color.FromHex("#1071AB");
                        App.Navigationpage.BarTextColor = Color.White;
                        Application.Current.MainPage = App.Navigationpage;
                    }
                }
                else
                {
                    if (_navigation.NavigationStack.Count > 1)
                    {
                        _navigation.PopAsync();
                    }
                    else
                    {
                        _navigation.PopToRootAsync();
                        HorizontalList.ListOrientation = StackOrientation.Vertical;
                        App.Navigationpage = new NavigationPage(new ZENSANIAMasterDetailPage());
                        App.Navigationpage.BarBackgroundColor = Color.FromHex("#1071AB");
                        App.Navigationpage.BarTextColor = Color.White;
                        Application.Current.MainPage = App.Navigationpage;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure pops the top popup without awaiting it.
                _navigation.PopPopupAsync(true);
            }
        }
        /// <summary>
        /// Builds the "Updated … ago" text from the time since oldTime. From 1 to 24 hours it uses
        /// the hours part: 3 h 20 min gives "Updated 3 hour ago". Beyond 24 hours it gives "Updated
        /// yesterday" however many days have passed. Under an hour it uses minutes: 12 min 30 s
        /// gives "Updated 12 min ago". Under a minute it uses seconds. Zero elapsed time or a
        /// future time falls to "Updated 0 sec ago", which is what a call with DateTime.Now
        /// returns.
        /// </summary>
        public string GetUpdatedAppTime(DateTime oldTime)
        {
            try
            {
                string title = "";

                string count = "";
                var time = DateTime.Now.Subtract(oldTime);
                if (time.TotalHours >= 1)
                {
                    if (time.TotalHours > 24)
                    {
                        title = "Yesterday";
                        count = (time.Hours).ToString();
                    }
                    else
                    {
                        title = "Hour";
                        count = (time.Hours).ToString();
                    }
                }
                else if (time.Minutes > 0)
                {
                    title = "Min";
                    count = (time.Minutes).ToString();
                }
                else if (time.Seconds > 0)
                {
                    title = "Sec";
                    count = (time.Seconds).ToString();
                }

                // The branch above only picks the unit; this switch turns the unit and its number
                // into the final text.
                switch (title)
                {
                    case "Yesterday":
                        count = "Updated yesterday";
                        break;
                    case "Hour":
                        count = "Updated " + count + " hour ago";
                        break;
                    case "Min":
                        count = "Updated " + count + " min ago";
                        break;
                    case "Sec":
                        count = "Updated " + count + " sec ago";
                        break;
                    default:
                        count = "Updated 0 sec ago";
                        break;
                }

                return count;
            }
            catch (Exception ex)
            {
                // Any exception yields an empty title.
                return "";
            }

        }
        /// <summary>
        /// Deletes stored recent entries in one DeleteItems call at the end. It removes entries
        /// older than 24 hours, and entries whose ID matches an app pending again in
        /// UpdatedAppList, so the same app does not appear in both lists. If GetAllRecentItems
        /// returns null, the first loop throws and the catch ends the method with nothing deleted.
        /// </summary>
        public void RefreshRecentApps()
        {
            try
            {
                List<RecentlyUpdatedAppData> recentupdatedlist = LocalRecentlyUpdated.GetAllRecentItems();
                List<RecentlyUpdatedAppData> recentListToRemove = new List<RecentlyUpdatedAppData>();
                foreach (RecentlyUpdatedAppData item in recentupdatedlist)
                {
                    if (IsAppExpired(item))
                    {
                        recentListToRemove.Add(item);
                    }
                }


                foreach (Apps item in UpdatedAppList)
                {
                    // Recent entries are keyed by App_ID converted to an integer. An ID that is
                    // not a number throws, and the catch below then skips all the deletions.
                    var itemRecent = recentupdatedlist.Where(a => a.ID == Convert.ToInt32(item.App_ID)).FirstOrDefault();
                    if (itemRecent != null)
                    {
                        recentListToRemove.Add(itemRecent);
                    }
                }


                LocalRecentlyUpdated.DeleteItems(recentListToRemove);


            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Expired means strictly more than 24 hours old. An entry from 24 h 1 min ago is expired
        /// and one from 23 h ago is not. A date in the future gives a negative span and counts as
        /// not expired.
        /// </summary>
        public bool IsAppExpired(RecentlyUpdatedAppData app)
        {
            try
            {
                var time = DateTime.Now.Subtract(app.UpdatedDate);

                if (time.TotalHours > 24)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #region UI Method

        /// <summary>
        /// Opens the app for a recent entry by its package name through the platform's
        /// IAppCheckInstalled service. If the app is not installed, nothing happens.
        /// </summary>
        void OpenTappedCommandHandle(RecentlyUpdatedAppData a)
        {
            try
            {


                var isAppInstalled = DependencyService.Get<IAppCheckInstalled>().IsAppInstalled(a.PackageName);
                if (isAppInstalled)
                {
                    DependencyService.Get<IAppCheckInstalled>().OpenApp(a.PackageName);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Updates one app. It needs a connection and a free Android lock, and for a guest, a
        /// public app. It stores a recent entry stamped now, starts the download and marks the row
        /// as installing. On iOS it also saves the app record and moves the row after 45 seconds.
        /// On Android it remembers the app and takes the lock, and the row stays in place until
        /// AndroidUpdate is called.
        /// </summary>
        public async void UpdateTappedCommandHandle(Apps obj)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // On iOS nothing in this class sets the flag to false, so this check only ever
                    // blocks on Android.
                    if (isAndroidIndividualUpdateEnable == false)
                    {
                        return;
                    }
                    bool isUpdatable = false;
                    // Guests may update only apps whose IsAppPublic is 1; signed-in users may
                    // update any app.
                    if(App.ISGuestUser)
                    {
                        if(obj.IsAppPublic == 1)
                        {
                            isUpdatable = true;
                        }else
                        {
                            isUpdatable = false;
                        }
                    }else
                    {
                        isUpdatable = true;
                    }
                    if (isUpdatable)
                    {
                        RecentlyUpdatedAppData recentlyUpdatedAppData = new RecentlyUpdatedAppData();
                        recentlyUpdatedAppData.AppTitle = obj.APP_TITLE;
                        // App_ID must convert to an integer; if it does not, the catch ends the
                        // tap silently, before anything is stored or downloaded.
                        recentlyUpdatedAppData.ID = Convert.ToInt32(obj.App_ID);
                        recentlyUpdatedAppData.PackageName = obj.Package_Name;
                        recentlyUpdatedAppData.UpdatedDate = DateTime.Now;
                        recentlyUpdatedAppData.AppLogo = obj.App_logo.ToString().Replace("Uri:", "").Trim();
                        recentlyUpdatedAppData.DateTimeTitle = GetUpdatedAppTime(DateTime.Now);

                        // Stored before the download starts. If the update is still pending on the
                        // next refresh, RefreshRecentApps deletes the entry again.
                        LocalRecentlyUpdated.AddRecentlyUpdatedItem(recentlyUpdatedAppData);

                        if (Device.OS == TargetPlatform.iOS)
                        {
                            App.downloader.DownloadFile(obj.App_URL);
                            SaveAppToLocalStorage(obj);
                            // Found by App_ID, so the row in the current list is marked even when
                            // obj is a different object.
                            var a = UpdatedAppList.Where(c => c.App_ID == obj.App_ID).FirstOrDefault();
                            if (a != null)
                            {
                                a.IsInstallingTextVisible = true;
                                a.InstallingText = "Installing...";
                                a.IsUpdateVisible = false;

                            }
                            // The row is moved after a fixed 45 seconds, not on any signal from
                            // the downloader.
                            await Task.Delay(45000);


                            // The lists are bound to the page, so they change on the main thread.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // Checked again because during the wait RefreshData may have
                                // replaced the list or Update all may have removed the row.
                                // Remove(obj) takes out only that exact instance.
                                if (UpdatedAppList.Where(c => c.App_ID == obj.App_ID).FirstOrDefault() != null)
                                {
                                    RecentlyUpdatedAppList.Add(recentlyUpdatedAppData);
                                    UpdatedAppList.Remove(obj);
                                    Set_UpdatedListTitle();
                                    Set_RecentListTitle();
                                }
                            });
                        }
                        else
                        {
                            // Kept in fields so AndroidUpdateAll can find and move this row once
                            // the download ends.
                            android_app = obj;
                            android_recentlyUpdatedAppData = recentlyUpdatedAppData;

                            App.downloader.DownloadIndivisualFile(obj.App_URL, obj.APP_TITLE.TrimEnd(), recentlyUpdatedAppData.ID);
                            var a = UpdatedAppList.Where(c => c.App_ID == obj.App_ID).FirstOrDefault();
                            if (a != null)
                            {
                                a.IsInstallingTextVisible = true;
                                a.InstallingText = "Installing...";
                                a.IsUpdateVisible = false;
                            }

                            // Takes the Android lock, which blocks further taps, Update all and
                            // the Android back button until it is released.
                            isAndroidIndividualUpdateEnable = false;

                        }
                    }
                    else
                    {
                        // The popup's buttons are handled by ActionPopup_ActionEvent, which either
                        // closes it or starts the login.
                        LoginConfirmationPopup actionPopup = new LoginConfirmationPopup("Login Alert", "You need to Login to update this app.");
                        actionPopup.ActionEvent += ActionPopup_ActionEvent;
                        await _navigation.PushPopupAsync(actionPopup, true);
                    }
                }
                else
                {
                    // Two pops follow the push at once, with no delay: one for the alert and one
                    // for the popup beneath it, if any.
                    await _navigation.PushPopupAsync(new AuthAlertPopup("Alert", null, "Please check your internet connection", null, "", 0, false, TextAlignment.Center));
                    await _navigation.PopPopupAsync(true);
                    await _navigation.PopPopupAsync(true);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Updates every eligible app. It skips rows whose InstallingText contains "installing" in
        /// any case, and for a guest it also skips apps that are not public. On iOS it runs through
        /// the apps one at a time with a 15-second wait for each. On Android it fills the queue and
        /// starts the first download. If no app qualifies and the user is a guest, it offers the
        /// login popup. If no app qualifies for a signed-in user, nothing happens.
        /// </summary>
        public async void UpdateallTappedCommandHandle()
        {
            try
            {
                if (isAndroidIndividualUpdateEnable == false)
                {
                    return;
                }
                bool isAppUpdatingstart = false;
                if (CrossConnectivity.Current.IsConnected)
                {

                    // Iterates a snapshot, so changes to UpdatedAppList during the loop cannot
                    // break the enumeration.
                    List<Apps> appsTemp = new List<Apps>(UpdatedAppList);
                    List<Apps> appsUpdated = new List<Apps>();
                    foreach (var item in appsTemp)
                    {
                        bool isUpdatable = false;
                        if (App.ISGuestUser)
                        {
                            if (item.IsAppPublic == 1)
                            {
                                isUpdatable = true;
                            }
                            else
                            {
                                isUpdatable = false;
                            }
                        }
                        else
                        {
                            isUpdatable = true;
                        }
                        if (isUpdatable)
                        {
                            var appValue = UpdatedAppList.Where(c => c.App_ID == item.App_ID).FirstOrDefault();
                            // A row already showing "Installing..." from a single update is left
                            // out; a null text or "Will start soon" still qualifies.
                            if (appValue.InstallingText != null)
                            {
                                if (appValue.InstallingText.ToLower().Contains("installing") == false)
                                {
                                    appsUpdated.Add(item);
                                }
                            }
                            else
                            {
                                appsUpdated.Add(item);
                            }
                        }
                    }

                    if (appsUpdated.Count >= 1)
                    {
                        isAppUpdatingstart = true;
                        if (Device.OS == TargetPlatform.iOS)
                        {
                            List<Apps> listOfUpdatedApp = new List<Apps>();
                            // Holds the apps not yet started; each app is removed as its download
                            // begins, and the rest are labelled "Will start soon".
                            List<Apps> appsListTemp = new List<Apps>(appsUpdated);
                            foreach (var item in appsUpdated)
                            {

                                // Hides Update all for the run; only RefreshData shows it again.
                                IsUpdatedallVisible = false;

                                RecentlyUpdatedAppData recentlyUpdatedAppData = new RecentlyUpdatedAppData();
                                recentlyUpdatedAppData.AppTitle = item.APP_TITLE;
                                recentlyUpdatedAppData.ID = Convert.ToInt32(item.App_ID);
                                recentlyUpdatedAppData.PackageName = item.Package_Name;
                                recentlyUpdatedAppData.UpdatedDate = DateTime.Now;
                                recentlyUpdatedAppData.AppLogo = item.App_logo.ToString().Replace("Uri:", "").Trim();
                                recentlyUpdatedAppData.DateTimeTitle = GetUpdatedAppTime(DateTime.Now);

                                LocalRecentlyUpdated.AddRecentlyUpdatedItem(recentlyUpdatedAppData);

                                App.downloader.DownloadFile(item.App_URL);
                                var a = UpdatedAppList.Where(c => c.App_ID == item.App_ID).FirstOrDefault();
                                if (a != null)
                                {
                                    a.IsInstallingTextVisible = true;
                                    a.InstallingText = "Installing...";
                                    a.IsUpdateVisible = false;
                                    listOfUpdatedApp.Add(a);

                                    appsListTemp.Remove(item);

                                }

                                // For apps A, B and C: A shows "Installing..." while B and C show
                                // "Will start soon". After 15 seconds A moves to the recent list,
                                // then B shows "Installing..." and C "Will start soon".
                                foreach (var record in appsListTemp)
                                {

                                    var appValue = UpdatedAppList.Where(c => c.App_ID == record.App_ID).FirstOrDefault();
                                    appValue.InstallingText = "Will start soon";
                                    appValue.IsInstallingTextVisible = true;
                                    appValue.IsUpdateVisible = false;
                                }

                                // Only the iOS paths save the app record locally.
                                SaveAppToLocalStorage(item);

                                if (a != null)
                                {
                                    // Each app waits 15 seconds before its row moves and the next
                                    // download starts; the await keeps the page responsive
                                    // meanwhile.
                                    await Task.Delay(15000);
                                    RecentlyUpdatedAppList.Add(recentlyUpdatedAppData);
                                    UpdatedAppList.Remove(item);
                                    Set_UpdatedListTitle();
                                    Set_RecentListTitle();
                                }
                            }

                        }
                        else
                        {
                            // The queue is a copy of the chosen apps. The lock is taken and the
                            // shared index reset before the first download starts.
                            androidAppTobeUpdated = new List<Apps>(appsUpdated);
                            isAndroidIndividualUpdateEnable = false;
                            appIndex = 0;
                            UpdateAndroidApp();
                        }
                    }
                    else
                    {
                        if (App.ISGuestUser)
                        {
                            LoginConfirmationPopup actionPopup = new LoginConfirmationPopup("Login Alert", "You need to Login to update all this app.");
                            actionPopup.ActionEvent += ActionPopup_ActionEvent;
                            await _navigation.PushPopupAsync(actionPopup, true);

                        }
                    }
                    if (Device.OS == TargetPlatform.iOS)
                    {
                        if (isAppUpdatingstart == true)
                        {
                            return;
                        }
                    }

                }
                else
                {
                    await _navigation.PushPopupAsync(new AuthAlertPopup("Alert", null, "Please check your internet connection", null, "", 0, false, TextAlignment.Center));
                    await _navigation.PopPopupAsync(true);
                    await _navigation.PopPopupAsync(true);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Static, so every instance of this view model shares the queue position. Update all
        /// resets it to 0 on Android and AndroidUpdateAll advances it.
        /// </summary>
        static int appIndex = 0;


        /// <summary>
        /// The sender is expected to be a Frame whose Content is a Button. "skip" or "cancel" in
        /// any case only closes the popup, and any other text closes it and starts the login. Any
        /// other sender throws, and the catch leaves the popup open.
        /// </summary>
        private async void ActionPopup_ActionEvent(object sender, EventArgs e)
        {
            try
            {
                string result = ((sender as Frame).Content as Button).Text;
                if (result.ToLower() == "skip" || result.ToLower() == "cancel")
                {
                    await _navigation.PopPopupAsync(true);
                }
                else
                {
                    await _navigation.PopPopupAsync(true);
                    OnLoginClicked();
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Sets App.IsLoginFromMyappPage before starting the login; LogInClickedAsync is not
        /// awaited. Only a failure caught here shows the error alert.
        /// </summary>
        public async Task OnLoginClicked()
        {
            try
            {
                App.IsLoginFromMyappPage = true;
                App.LogInClickedAsync(_navigation);
            }
            catch (Exception ex)
            {
                await _navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false, TextAlignment.Center));
                await Task.Delay(2000);
                await _navigation.PopPopupAsync(true);
            }
        }
        /// <summary>
        /// Completes a single Android update. It moves the row with obj's App_ID to the recent
        /// list, refreshes both headings and releases the lock. If no row has that ID, nothing
        /// changes and the lock stays held.
        /// </summary>
        public async void AndroidUpdate(Apps obj, RecentlyUpdatedAppData recentlyUpdatedAppData)
        {
            try
            {


                var a = UpdatedAppList.Where(c => c.App_ID == obj.App_ID).FirstOrDefault();
                if (a != null)
                {
                    // The size text is overwritten just before the row is removed from the list.
                    a.APP_SIZE = "Installing...";
                    a.IsUpdateVisible = false;
                    RecentlyUpdatedAppList.Add(recentlyUpdatedAppData);
                    UpdatedAppList.Remove(obj);
                    Set_UpdatedListTitle();
                    Set_RecentListTitle();
                    // The landing page reloads its lists when it appears again.
                    Service.WebService.ServiceConstants.NotificationAppID = "UpdateInstall";
                    DownloadForAndroidStarted = false;
                    isAndroidIndividualUpdateEnable = true;
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// One step of the Android queue. It starts the download for
        /// androidAppTobeUpdated[appIndex], stores its recent entry and keeps it in android_app for
        /// AndroidUpdateAll, marks that row "Installing..." and the rest "Will start soon". Once
        /// appIndex reaches the queue's length, it empties the queue and releases the lock. With
        /// two apps, index 0 starts the first download, AndroidUpdateAll moves it to index 1 for
        /// the second, and the next call reaches 2 and ends.
        /// </summary>
        private void UpdateAndroidApp()
        {
            try
            {
                List<Apps> appsUpdated = new List<Apps>();
                List<Apps> appsListTemp = new List<Apps>(androidAppTobeUpdated);
                if (androidAppTobeUpdated != null)
                {
                    if (appIndex < androidAppTobeUpdated.Count)
                    {

                        IsUpdatedallVisible = false;
                        RecentlyUpdatedAppData recentlyUpdatedAppData = new RecentlyUpdatedAppData();
                        recentlyUpdatedAppData.AppTitle = androidAppTobeUpdated[appIndex].APP_TITLE;
                        recentlyUpdatedAppData.ID = Convert.ToInt32(androidAppTobeUpdated[appIndex].App_ID);
                        recentlyUpdatedAppData.PackageName = androidAppTobeUpdated[appIndex].Package_Name;
                        recentlyUpdatedAppData.UpdatedDate = DateTime.Now;
                        recentlyUpdatedAppData.AppLogo = androidAppTobeUpdated[appIndex].App_logo.ToString().Replace("Uri:", "").Trim();
                        recentlyUpdatedAppData.DateTimeTitle = GetUpdatedAppTime(DateTime.Now);

                        LocalRecentlyUpdated.AddRecentlyUpdatedItem(recentlyUpdatedAppData);

                        android_app = androidAppTobeUpdated[appIndex];
                        android_recentlyUpdatedAppData = recentlyUpdatedAppData;
                        // The numeric App_ID goes to the downloader together with the URL and the
                        // title trimmed at its end.
                        App.downloader.DownloadFile_new(androidAppTobeUpdated[appIndex].App_URL, androidAppTobeUpdated[appIndex].APP_TITLE.TrimEnd(), Convert.ToInt32(androidAppTobeUpdated[appIndex].App_ID));
                        var a = UpdatedAppList.Where(c => c.App_ID == androidAppTobeUpdated[appIndex].App_ID).FirstOrDefault();
                        if (a != null)
                        {
                            a.IsInstallingTextVisible = true;
                            a.InstallingText = "Installing...";
                            a.IsUpdateVisible = false;

                            appsUpdated.Add(a);
                            appsListTemp.Remove(a);
                        }

                        foreach (var record in appsListTemp)
                        {
                            var appValue = UpdatedAppList.Where(c => c.App_ID == record.App_ID).FirstOrDefault();
                            appValue.InstallingText = "Will start soon";
                            appValue.IsInstallingTextVisible = true;
                            appValue.IsUpdateVisible = false;
                        }
                    }
                    else
                    {
                        androidAppTobeUpdated = new List<Apps>();
                        isAndroidIndividualUpdateEnable = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A download that cannot start releases the lock, as the end of the queue does.
                isAndroidIndividualUpdateEnable = true;
            }
        }

        #endregion
        /// <summary>
        /// Advances the Android queue after a download: it moves android_app's row to the recent
        /// list, marks the install for the landing page, increments appIndex and starts the next
        /// app. If that row is no longer in the list, the queue does not advance and the lock stays
        /// held.
        /// </summary>
        public void AndroidUpdateAll()
        {
            try
            {
                if (UpdatedAppList != null)
                {
                    if (UpdatedAppList.Where(c => c.App_ID == android_app.App_ID).FirstOrDefault() != null)
                    {
                        RecentlyUpdatedAppList.Add(android_recentlyUpdatedAppData);
                        UpdatedAppList.Remove(android_app);
                        Set_UpdatedListTitle();
                        Set_RecentListTitle();
                        Service.WebService.ServiceConstants.NotificationAppID = "UpdateInstall";
                        appIndex++;
                        UpdateAndroidApp();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Stores the app's numeric ID, its title without line breaks and its current version under
        /// the key "my_key". A stored value other than an empty string goes to AddUpdateAppData
        /// with the new record, and an empty one makes AddNewAppData start the store. A non-numeric
        /// App_ID throws, and the catch skips saving.
        /// </summary>
        public void SaveAppToLocalStorage(Apps item)
        {
            try
            {
                AppData appdata = new AppData();
                appdata.ID = Convert.ToInt32(item.App_ID);
                appdata.AppTitle = item.APP_TITLE.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                appdata.AppVersion = item.App_CurrentVersion;


                string jsonData = App.getLocalAppData.GetMyKey("my_key");
                if (jsonData != "")
                {
                    App.getLocalAppData.AddUpdateAppData(jsonData, appdata, "my_key");
                }
                else
                {
                    App.getLocalAppData.AddNewAppData("my_key", appdata);
                }
            }
            catch (Exception ex)
            {

            }
        }
        #region UI Property Methods

        /// <summary>
        /// A non-empty list shows "Updates Pending (n)" in black and the list. An empty list shows
        /// "No updates available" and hides both the list and Update all. A null list does the
        /// same, but in black.
        /// </summary>
        public void Set_UpdatedListTitle()
        {
            try
            {
                if (UpdatedAppList != null)
                {
                    if (UpdatedAppList.Count != 0)
                    {
                        var count = UpdatedAppList.Count.ToString();
                        UpdatedAppCount = UpdatedListTitle + " (" + count + ")";
                        ShowUpdatedContent();
                        UpdatedAppTitleColor = Xamarin.Forms.Color.Black;

                    }
                    else
                    {
                        UpdatedAppCount = "No updates available";
                        UpdatedAppTitleColor = Xamarin.Forms.Color.FromHex("#1071AB");
                        HideUpdatedContent();
                    }
                }
                else
                {
                    UpdatedAppCount = "No updates available";
                    UpdatedAppTitleColor = Xamarin.Forms.Color.Black;
                    HideUpdatedContent();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// A non-empty list shows "Recently Updated (n)" with its title and list. When the list is
        /// empty or null both are hidden and RecentUpdatedAppCount keeps its last text.
        /// </summary>
        public void Set_RecentListTitle()
        {
            try
            {
                if (RecentlyUpdatedAppList != null)
                {
                    if (RecentlyUpdatedAppList.Count != 0)
                    {
                        var count = RecentlyUpdatedAppList.Count.ToString();
                        RecentUpdatedAppCount = RecentrlyUpdatedListTitle + " (" + count + ")";
                        ShowRecentContent();

                    }
                    else
                    {
                        HideRecentContent();
                    }
                }
                else
                {
                    HideRecentContent();
                }
            }
            catch (Exception ex)
            {
            }
        }
        public void ShowUpdatedContent()
        {
            IsUpdatedAppListVisible = true;
        }
        /// <summary>
        /// Called only from RefreshData, so after an Update all run hides the button it stays
        /// hidden until the next refresh.
        /// </summary>
        public void ShowUpdateAllBtn()
        {
            IsUpdatedallVisible = true;

        }

        /// <summary>
        /// Hides Update all together with the list, since with no pending apps there is nothing for
        /// it to act on.
        /// </summary>
        public void HideUpdatedContent()
        {
            IsUpdatedAppListVisible = false;
            IsUpdatedallVisible = false;


        }

        public void HideRecentContent()
        {
            IsRecentAppTitleVisible = false;
            IsRecentlyAppListVisible = false;
        }
        public void ShowRecentContent()
        {
            IsRecentAppTitleVisible = true;
            IsRecentlyAppListVisible = true;
        }
        #endregion

        #region Property
        /// <summary>
        /// Created in the constructor and bound from the page; each wraps one handler above.
        /// </summary>
        public ICommand UpdateTappedCommand { get; set; }

        public ICommand BackButtonClicked { get; set; }

        public ICommand UpdateallTappedCommand { get; set; }

        public ICommand OpenTappedCommand { get; set; }


        public bool IsUpdatedallVisible { get { return _IsUpdatedallVisible; } set { SetProperty(ref _IsUpdatedallVisible, value); } }
        bool _IsUpdatedAppListVisible;
        public bool IsUpdatedAppListVisible { get { return _IsUpdatedAppListVisible; } set { SetProperty(ref _IsUpdatedAppListVisible, value); } }

        bool _IsRecentAppTitleVisible;
        public bool IsRecentAppTitleVisible { get { return _IsRecentAppTitleVisible; } set { SetProperty(ref _IsRecentAppTitleVisible, value); } }

        bool _IsRecentlyAppListVisible;
        public bool IsRecentlyAppListVisible { get { return _IsRecentlyAppListVisible; } set { SetProperty(ref _IsRecentlyAppListVisible, value); } }

        Color _UpdatedAppTitleColor;
        public Color UpdatedAppTitleColor { get { return _UpdatedAppTitleColor; } set { SetProperty(ref _UpdatedAppTitleColor, value); } }

        string _UpdatedAppCount;
        public string UpdatedAppCount { get { return _UpdatedAppCount; } set { SetProperty(ref _UpdatedAppCount, value); } }

        string _RecentUpdatedAppCount;
        public string RecentUpdatedAppCount { get { return _RecentUpdatedAppCount; } set { SetProperty(ref _RecentUpdatedAppCount, value); } }

        /// <summary>
        /// RefreshData assigns a new collection here, so bindings must follow the property, not
        /// keep the old collection.
        /// </summary>
        ObservableCollection<Apps> _UpdatedAppList;
        public ObservableCollection<Apps> UpdatedAppList { get { return _UpdatedAppList; } set { SetProperty(ref _UpdatedAppList, value); } }

        ObservableCollection<RecentlyUpdatedAppData> _RecentlyUpdatedAppList;
        public ObservableCollection<RecentlyUpdatedAppData> RecentlyUpdatedAppList { get { return _RecentlyUpdatedAppList; } set { SetProperty(ref _RecentlyUpdatedAppList, value); } }


        #endregion

        /// <summary>
        /// The base class requires this override; here it does nothing, and the page is set up in
        /// the constructor.
        /// </summary>
        public override void InitialiseVM(ContentPage _cp)
        {

        }

        #region Abstact Methods

        /// <summary>
        /// Both model sync overrides are empty; this view model reads and writes the landing page
        /// view model and local storage directly.
        /// </summary>
        public override void PopulateFromModel()
        {

        }

        public override void SyncToModel()
        {

        }

        #endregion
    }
}
