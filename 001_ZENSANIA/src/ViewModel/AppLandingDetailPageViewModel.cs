/*
 * Drives the app detail screen. LoadDetailsAsync asks the service for the app's details and rating
 * graph, fills the bound text, screenshot rows and reviews, and then sets the install button's
 * state. The button's text doubles as that state: InstallClickedAsync branches on it to open the
 * app, send a store app to its store page, stop guests at a login popup, or start a download.
 * StartDownloadAsync records the download in the shared App.appUpdateStatus list, so later reloads
 * keep the button disabled and show progress. Messages from App either update the progress text
 * through ShowProgress or rerun LoadDetailsAsync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ZENSANIA.DependencyServices;
using ZENSANIA.Model;
using ZENSANIA.Models.ServiceModel;
using ZENSANIA.Views;
using PinAuthentication.Views;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace ZENSANIA.ViewModel
{
    /// <summary>
    /// One row of the screenshot strip: up to three screenshots.
    /// </summary>
    public class ScreenshotRow
    {
        /// <summary>
        /// The lower-case properties hold each screenshot as an ImageSource, converted implicitly
        /// from its URL string, for display and preview; Image1 to Image3 keep the same URL
        /// strings.
        /// </summary>
        public ImageSource image1 { get; set; }
        public ImageSource image2 { get; set; }
        public ImageSource image3 { get; set; }
        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public string Image3 { get; set; }
    }

    /// <summary>
    /// View model for an app's detail page: its details, ratings and reviews, the screenshot
    /// strip, and Install / Update / Open, following the download through the messages App sends.
    /// </summary>
    public class AppLandingDetailPageViewModel : BaseViewModel
    {
        #region Declaration

        INavigation _navigation;
        /// <summary>
        /// The landing-list entry for this app. It supplies Package_Name, IsOnStore, IsAppPublic
        /// and UpdatedPushNotification, which the loaded details don't carry.
        /// </summary>
        Apps _app;
        AppLandingDetailPage _page;
        /// <summary>
        /// First row of the last successful details load. It is null until then, and while it is
        /// null InstallClickedAsync and ShowProgress do nothing.
        /// </summary>
        AppDetailFullInfo _info;
        /// <summary>
        /// Every review from the last load. Each load replaces the collection rather than clearing
        /// it, so a reviews page opened earlier keeps the older collection.
        /// </summary>
        ObservableCollection<Comments> _allComments = new ObservableCollection<Comments>();

        public ICommand InstallCommand { get; set; }
        public ICommand RateCommand { get; set; }
        public ICommand ReadAllCommentsCommand { get; set; }
        public ICommand PreviewImageClicked1 { get; set; }
        public ICommand PreviewImageClicked2 { get; set; }
        public ICommand PreviewImageClicked3 { get; set; }

        #endregion

        #region Constructor

        public AppLandingDetailPageViewModel(INavigation navigation, Apps app, AppLandingDetailPage page, string changeInstallText)
        {
            _navigation = navigation;
            _page = page;
            // With no app passed in, the app is looked up in the landing list by App.AppIDNotify,
            // compared as a string with App_ID. If that also finds nothing, _app stays null and
            // LoadDetailsAsync returns without loading.
            _app = app ?? DataModel.AppLandingPageLists?.FirstOrDefault(a => a.App_ID == Convert.ToString(App.AppIDNotify));
            // The starting text is also sent to the service as AppInstalledStatus on the first
            // load.
            InstallText = string.IsNullOrEmpty(changeInstallText) ? "Install" : changeInstallText;
            InstallCommand = new Command(async () => await InstallClickedAsync());
            RateCommand = new Command(async () => await OpenRatingAsync(0, null, false, 0));
            // The lambda reads _allComments when tapped, so the reviews page gets the collection
            // from the latest load, and deletions there remove from that same collection.
            ReadAllCommentsCommand = new Command(async () => await _navigation.PushAsync(new ReadAllCommentsPage(_allComments)));
            // Each preview command takes the tapped row as its parameter; a null row gives a null
            // image, which PreviewAsync ignores.
            PreviewImageClicked1 = new Command<ScreenshotRow>(async row => await PreviewAsync(row?.image1));
            PreviewImageClicked2 = new Command<ScreenshotRow>(async row => await PreviewAsync(row?.image2));
            PreviewImageClicked3 = new Command<ScreenshotRow>(async row => await PreviewAsync(row?.image3));

            // The download runs off the main thread; each message is shown on it.
            MessagingCenter.Unsubscribe<App, AppUpdateStatus>(this, "UpdatePorgressInstallStatus");
            MessagingCenter.Subscribe<App, AppUpdateStatus>(this, "UpdatePorgressInstallStatus", (sender, status) =>
                Device.BeginInvokeOnMainThread(() => ShowProgress(status)));
            // These three messages carry no data. Each reloads everything, which recomputes the
            // button from App.appUpdateStatus or the installed check.
            foreach (var message in new[] { "ChangeInstallStatus", "UpdateInstallStatus", "DownloadComplete" })
            {
                MessagingCenter.Unsubscribe<App>(this, message);
                MessagingCenter.Subscribe<App>(this, message, sender => Device.BeginInvokeOnMainThread(async () => await LoadDetailsAsync()));
            }
            // Not awaited: the constructor returns at the load's first await. LoadDetailsAsync
            // catches its own failures, so none reach the caller.
            LoadDetailsAsync();
        }

        #endregion

        #region Properties

        string _AppTitle;
        public string AppTitle { get { return _AppTitle; } set { SetProperty(ref _AppTitle, value); } }

        string _AppInfo;
        public string AppInfo { get { return _AppInfo; } set { SetProperty(ref _AppInfo, value); } }

        string _Developers;
        public string Developers { get { return _Developers; } set { SetProperty(ref _Developers, value); } }

        string _RatingText;
        public string RatingText { get { return _RatingText; } set { SetProperty(ref _RatingText, value); } }

        string _AboutApp;
        public string AboutApp { get { return _AboutApp; } set { SetProperty(ref _AboutApp, value); } }

        string _KeyFeatures;
        public string KeyFeatures { get { return _KeyFeatures; } set { SetProperty(ref _KeyFeatures, value); } }

        /// <summary>
        /// Holds "Install", "Update", "Open" or a progress text such as "Installing 0%";
        /// InstallClickedAsync and StartDownloadAsync compare it with those exact words.
        /// </summary>
        string _InstallText;
        public string InstallText { get { return _InstallText; } set { SetProperty(ref _InstallText, value); } }

        bool _IsInstallEnabled = true;
        public bool IsInstallEnabled { get { return _IsInstallEnabled; } set { SetProperty(ref _IsInstallEnabled, value); } }

        bool _CanReview;
        public bool CanReview { get { return _CanReview; } set { SetProperty(ref _CanReview, value); } }

        ObservableCollection<ScreenshotRow> _ScreenshotRows = new ObservableCollection<ScreenshotRow>();
        public ObservableCollection<ScreenshotRow> ScreenshotRows { get { return _ScreenshotRows; } set { SetProperty(ref _ScreenshotRows, value); } }

        /// <summary>
        /// One line per rating level from the graph, such as "5 stars: 60%"; empty when no graph
        /// came back.
        /// </summary>
        List<string> _RatingBars = new List<string>();
        public List<string> RatingBars { get { return _RatingBars; } set { SetProperty(ref _RatingBars, value); } }

        List<Comments> _RecentComments = new List<Comments>();
        public List<Comments> RecentComments { get { return _RecentComments; } set { SetProperty(ref _RecentComments, value); } }

        #endregion

        #region Methods

        /// <summary>
        /// Left empty: loading runs from the constructor and the App messages through
        /// LoadDetailsAsync.
        /// </summary>
        public override void InitialiseVM(ContentPage _cp)
        {
        }

        public override void PopulateFromModel()
        {
        }

        public override void SyncToModel()
        {
        }

        /// <summary>
        /// Loads the details and the rating graph, and shows them.
        /// </summary>
        public async Task LoadDetailsAsync()
        {
            try
            {
                // Without an app there is no ID to ask for, so every bound value keeps its
                // default.
                if (_app == null)
                {
                    return;
                }
                App.IsAppDetailScreen = true;
                // DeviceType is "Phone" for the phone idiom and "Tab" for every other idiom.
                var details = await WebServiceMethods.GetAppLandingPageDetails(new AppDetailsReq
                {
                    AppId = Convert.ToInt32(_app.App_ID),
                    DeviceOS = DeviceOS,
                    DeviceType = Device.Idiom == TargetIdiom.Phone ? "Phone" : "Tab",
                    UserId = UserId,
                    AppInstalledStatus = InstallText
                });
                var graph = await WebServiceMethods.GetRatingGraphDetails(new RatingGraphDetailsReq { App_Id = Convert.ToInt32(_app.App_ID), Device_OS = DeviceOS });
                // App.IsDetailRefresh is set after a review is saved or deleted. Clearing it
                // before the await means a second load reaching this point pops nothing more.
                if (App.IsDetailRefresh)
                {
                    App.IsDetailRefresh = false;
                    await _navigation.PopPopupAsync();
                }
                // An empty answer shows an error for two seconds and leaves any earlier load's
                // values on screen.
                if (details == null || details.Table.Count == 0)
                {
                    await _navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please try again later", null));
                    await Task.Delay(2000);
                    await _navigation.PopPopupAsync();
                    return;
                }
                // Only the first row of Table is used; Table2 holds the screenshots and Table3 the
                // reviews.
                _info = details.Table[0];
                AppTitle = _info.AppTittle;
                // For example, version 2.1, size 14 MB and 350 downloads give "Version 2.1  |  14
                // MB  |  350 downloads"; ShowProgress rebuilds this text with a new count.
                AppInfo = "Version " + _info.AppCurrentVersion + "  |  " + _info.AppSize + "  |  " + _info.NoOfDownload + " downloads";
                Developers = _info.AppDevelopers + " (" + _info.DeveloperEmailID + ")";
                AboutApp = _info.AboutApp;
                KeyFeatures = _info.AppKeyfeatures;
                // The average comes from the graph and the count from the details: 4.2 and 18 give
                // "4.2 of 5  (18 reviews)".
                RatingText = graph == null ? "No ratings yet" : graph.AverageRating + " of 5  (" + _info.TotalReviews + " reviews)";
                RatingBars = graph == null ? new List<string>() : graph.UserRatingPercentage.Select(r => r.UserAppRatings + " stars: " + r.RatePercentage + "%").ToList();
                CanReview = !App.ISGuestUser;

                var shots = details.Table2.Select(s => s.ImageURL).ToList();
                var rows = new ObservableCollection<ScreenshotRow>();
                // Screenshots are grouped in threes. Seven URLs give rows starting at 0, 3 and 6,
                // and the last row has only Image1, with Image2 and Image3 null.
                for (int i = 0; i < shots.Count; i += 3)
                {
                    rows.Add(new ScreenshotRow
                    {
                        image1 = shots[i],
                        Image1 = shots[i],
                        image2 = i + 1 < shots.Count ? shots[i + 1] : null,
                        Image2 = i + 1 < shots.Count ? shots[i + 1] : null,
                        image3 = i + 2 < shots.Count ? shots[i + 2] : null,
                        Image3 = i + 2 < shots.Count ? shots[i + 2] : null,
                    });
                }
                ScreenshotRows = rows;

                // The user's name is the first and last name joined by a space and trimmed, so an
                // empty last name leaves just the first name. With no user details it is null and
                // matches no review.
                var myName = DataModel.userdetails == null ? null : (DataModel.userdetails.Table[0].User_FirstName + " " + DataModel.userdetails.Table[0].User_LastName).Trim();
                // Reviews are matched to the user by display name only; a review whose date
                // doesn't parse gets the current time.
                _allComments = new ObservableCollection<Comments>(details.Table3.Select(c => new Comments
                {
                    CommentsID = c.Comment_ID,
                    CommentedName = c.Name,
                    User_AppRating = c.User_AppRating,
                    CommentedDatetime = DateTime.TryParse(c.Created_On, out var date) ? date : DateTime.Now,
                    CommentsDescription = c.Comment_Description,
                    IsCommentDeleteEnable = !App.ISGuestUser && c.Name == myName
                }));
                RecentComments = _allComments.Take(2).ToList();

                // A download for this app still listed in App.appUpdateStatus wins over the
                // installed check: its text shows and the button stays disabled.
                var status = App.appUpdateStatus.FirstOrDefault(s => s.AppID == _info.AppID);
                if (status != null)
                {
                    InstallText = status.InstallStstus;
                    IsInstallEnabled = false;
                }
                else
                {
                    // With no platform service registered, the app counts as not installed.
                    var installed = DependencyService.Get<IAppCheckInstalled>();
                    bool isInstalled = installed != null && installed.IsAppInstalled(_app.Package_Name);
                    // Not installed gives Install; installed with UpdatedPushNotification set
                    // gives Update; installed otherwise gives Open.
                    InstallText = !isInstalled ? "Install" : _app.UpdatedPushNotification ? "Update" : "Open";
                    IsInstallEnabled = true;
                }
            }
            catch (Exception ex)
            {
                await _navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false));
                await Task.Delay(2000);
                await _navigation.PopPopupAsync();
            }
        }

        void ShowProgress(AppUpdateStatus status)
        {
            // Messages for other apps, or ones that arrive before the first successful load, are
            // ignored.
            if (_info != null && status.AppID == _info.AppID)
            {
                InstallText = status.InstallStstus;
                if (!string.IsNullOrEmpty(status.NoofDownload))
                {
                    AppInfo = "Version " + _info.AppCurrentVersion + "  |  " + _info.AppSize + "  |  " + status.NoofDownload + " downloads";
                }
            }
        }

        /// <summary>
        /// Open runs the installed app. Install and Update: an app on a public store opens its
        /// store page; a guest may install public apps only; else the download instructions are
        /// shown and the download starts.
        /// </summary>
        async Task InstallClickedAsync()
        {
            // The disabled state is checked again here, so a command fired during a download does
            // nothing.
            if (_info == null || !IsInstallEnabled)
            {
                return;
            }
            if (InstallText == "Open")
            {
                DependencyService.Get<IAppCheckInstalled>().OpenApp(_app.Package_Name);
                return;
            }
            // An app whose IsOnStore is 1 never downloads here; the popup gets its title and URL.
            if (_app.IsOnStore == 1)
            {
                await _navigation.PushPopupAsync(new UpdateAppPopupPage(_info.AppTittle, _info.AppUrl, 3));
                return;
            }
            // Guests may only install apps whose IsAppPublic is 1; the login popup's action is
            // handled by App.appLandingPageViewModel.
            if (App.ISGuestUser && _app.IsAppPublic != 1)
            {
                var loginPopup = new LoginAlertPopup("In order to access Fentavio", "Specific apps,please login", "using Fentavio credentials.");
                loginPopup.ActionEvent += App.appLandingPageViewModel.ActionPopup_ActionEvent;
                await _navigation.PushPopupAsync(loginPopup);
                return;
            }
            // The connection is checked before any instructions appear; when offline, an alert
            // shows for three seconds and nothing starts.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await _navigation.PushPopupAsync(new AuthAlertPopup("Alert", null, "Please check your internet connection", null));
                await Task.Delay(3000);
                await _navigation.PopPopupAsync();
                return;
            }
            // The instructions come from the shared DataModel.AppLandingdetailPageData, not from
            // the details loaded here. When any are present, the download waits for the popup's
            // ActionEvent.
            var instructions = DataModel.AppLandingdetailPageData?.DownloadInstruction;
            if (instructions != null && instructions.Count > 0)
            {
                var popup = new InstructionToDownload("Before you install", null, instructions, null, "CONTINUE", 0, true, TextAlignment.Start);
                popup.ActionEvent += async (sender, e) => await StartDownloadAsync();
                await _navigation.PushPopupAsync(popup);
            }
            else
            {
                await StartDownloadAsync();
            }
        }

        async Task StartDownloadAsync()
        {
            // The text starts at "Updating 0%" when the button read Update and "Installing 0%"
            // otherwise; it is read before InstallText changes below.
            var status = new AppUpdateStatus
            {
                ID = _info.AppDetailsID,
                AppID = _info.AppID,
                UserID = Convert.ToString(UserId),
                AppCurrentVersion = _info.AppCurrentVersion,
                UpdatedPushNotification = _app.UpdatedPushNotification,
                AppURL = _info.AppUrl,
                AppTitle = _info.AppTittle,
                IsStartDownload = true,
                InstallStstus = InstallText == "Update" ? "Updating 0%" : "Installing 0%"
            };
            // These App statics describe one download at a time; a second download overwrites
            // them.
            App.isUpdate = InstallText == "Update";
            App.AppDetailID = status.ID;
            App.IsAppDetailScreen = true;
            // The record is added before the download starts, so a reload during the download
            // finds it and keeps the button disabled.
            App.appUpdateStatus.Add(status);
            InstallText = status.InstallStstus;
            IsInstallEnabled = false;
            await App.downloader.DownloadFile(_info.AppUrl, "Download", status.ID);
        }

        async Task PreviewAsync(ImageSource image)
        {
            if (image != null)
            {
                await _navigation.PushModalAsync(new AppScreenshotPreview(image));
            }
        }

        /// <summary>
        /// Opens the star picker: a new review, or an edit of one of the user's own.
        /// </summary>
        public async Task OpenRatingAsync(int rating, string comment, bool isEdit, int commentId)
        {
            if (App.ISGuestUser)
            {
                var loginPopup = new LoginAlertPopup("In order to rate apps", "please login", "using Fentavio credentials.");
                loginPopup.ActionEvent += App.appLandingPageViewModel.ActionPopup_ActionEvent;
                await _navigation.PushPopupAsync(loginPopup);
                return;
            }
            // RateCommand passes 0, null, false and 0, which opens the picker for a new review.
            await _navigation.PushAsync(new RatingDetailPage(rating, comment, isEdit, commentId));
        }

        #endregion
    }
}
