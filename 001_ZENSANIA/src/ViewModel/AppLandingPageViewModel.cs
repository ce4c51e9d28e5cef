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
    /// View model for the landing page: the catalogue in sections by install state (updates
    /// pending, installed, not installed), search by app name, the version check and the guest's
    /// login prompt.
    /// </summary>
    public class AppLandingPageViewModel : BaseViewModel
    {
        #region Declaration

        INavigation _navigation;
        AppLandingPage _page;

        /// <summary>
        /// While true, Back on the landing page does not ask to exit.
        /// </summary>
        public static bool IsPopupBackPressed = false;

        /// <summary>
        /// The apps the last search found.
        /// </summary>
        public static ObservableCollection<Apps> SearchedAppLandingLists = new ObservableCollection<Apps>();

        /// <summary>
        /// Every app of every page of the catalogue, as last loaded.
        /// </summary>
        List<Apps> allApps = new List<Apps>();

        public ICommand SearchClickCommand { get; set; }
        public ICommand SearchCancelCommand { get; set; }
        public ICommand OnLoginClickedCommand { get; set; }

        #endregion

        #region Constructor

        public AppLandingPageViewModel(INavigation navigation, AppLandingPage page)
        {
            _navigation = navigation;
            _page = page;
            SearchClickCommand = new Command(async () => await SearchClickedAsync());
            SearchCancelCommand = new Command(SearchCancel);
            OnLoginClickedCommand = new Command(() =>
            {
                if (App.ISGuestUser)
                {
                    App.LogInClickedAsync(_navigation);
                }
            });
            LoginLabel = App.ISGuestUser ? "Login" : "";
            LoadAppLandingPageLists();
        }

        #endregion

        #region Properties

        ObservableCollection<AppListData> _DataItems = new ObservableCollection<AppListData>();
        public ObservableCollection<AppListData> DataItems { get { return _DataItems; } set { SetProperty(ref _DataItems, value); } }

        string _Searchedtext;
        public string Searchedtext { get { return _Searchedtext; } set { SetProperty(ref _Searchedtext, value); } }

        double _EntryTranslationX;
        public double EntryTranslationX { get { return _EntryTranslationX; } set { SetProperty(ref _EntryTranslationX, value); } }

        double _EntryTranslationY;
        public double EntryTranslationY { get { return _EntryTranslationY; } set { SetProperty(ref _EntryTranslationY, value); } }

        string _LoginLabel;
        public string LoginLabel { get { return _LoginLabel; } set { SetProperty(ref _LoginLabel, value); } }

        FileImageSource _LoginIcon;
        public FileImageSource LoginIcon { get { return _LoginIcon; } set { SetProperty(ref _LoginIcon, value); } }

        /// <summary>
        /// The apps with an update pending for this user, for My Apps.
        /// </summary>
        public IEnumerable<Apps> UpdatedAppList
        {
            get { return allApps.Where(a => StatusOf(a) == AppStatus.Update); }
        }

        #endregion

        #region Methods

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
        /// Loads the catalogue page by page until the service has no more, then shows it in
        /// sections. Gives the apps loaded, or null when the first page could not be had.
        /// </summary>
        public async Task<List<Apps>> LoadAppLandingPageLists()
        {
            var apps = new List<Apps>();
            for (int pageNo = 1; ; pageNo++)
            {
                var page = await WebServiceMethods.GetAppLandingPageLists(LandingRequest(pageNo));
                if (page == null || page.Count == 0)
                {
                    break;
                }
                apps.AddRange(page);
            }
            if (apps.Count == 0)
            {
                return null;
            }
            allApps = apps.OrderByDescending(a => a.IsAppPublic).ToList();
            DataModel.AppLandingPageLists = allApps;
            ShowSections(allApps);
            return allApps;
        }

        public async Task<bool> ReloadUpdatedData()
        {
            return await LoadAppLandingPageLists() != null;
        }

        LandingPageReq LandingRequest(int pageNo)
        {
            var user = DataModel.userdetails;
            return new LandingPageReq()
            {
                mobileAttributes =
                {
                    UserId = UserId,
                    DeviceType = Device.Idiom == TargetIdiom.Phone ? "Phone" : "Tab",
                    DeviceOS = DeviceOS,
                    UserDesignation = Convert.ToInt32(user.Table[0].User_Designation),
                    PageNo = pageNo,
                    SessionID = user.Table1[0].SessionID,
                    TokenID = DataModel.Token
                },
                appName = ""
            };
        }

        /// <summary>
        /// The install state of an app on this device: an update pending (unless the device has
        /// the catalogue's version already), installed, or new.
        /// </summary>
        public static AppStatus StatusOf(Apps app)
        {
            var installed = DependencyService.Get<IAppCheckInstalled>();
            if (app.UpdatedPushNotification && installed?.AppVersion(app.Package_Name) != app.App_CurrentVersion)
            {
                return AppStatus.Update;
            }
            return installed != null && installed.IsAppInstalled(app.Package_Name) ? AppStatus.Installed : AppStatus.New;
        }

        void ShowSections(IEnumerable<Apps> apps)
        {
            var titles = new Dictionary<AppStatus, string>
            {
                { AppStatus.Update, "Updates Pending" },
                { AppStatus.Installed, "Installed Apps" },
                { AppStatus.New, "Available Apps" },
            };
            // Each app's state is asked of the device once.
            var byStatus = apps.ToLookup(StatusOf);
            var sections = new ObservableCollection<AppListData>();
            foreach (var status in titles.Keys.Where(byStatus.Contains))
            {
                sections.Add(new AppListData { AppPresentStatus = status, Title = titles[status], AppList = byStatus[status].ToList() });
            }
            DataItems = sections;
        }

        /// <summary>
        /// Finds apps by name. An empty search shows the whole catalogue again.
        /// </summary>
        public async Task SearchClickedAsync()
        {
            if (string.IsNullOrWhiteSpace(Searchedtext))
            {
                SearchCancel();
                return;
            }
            if (!CrossConnectivity.Current.IsConnected)
            {
                await _navigation.PushPopupAsync(new AuthAlertPopup("Alert", null, "Please check your internet connection", null));
                await Task.Delay(3000);
                await _navigation.PopPopupAsync();
                return;
            }
            var found = await WebServiceMethods.SearchApps(new SearchAppsReq
            {
                SearchApp = Searchedtext.Trim(),
                AppOS = DeviceOS
            }) ?? new List<Apps>();
            SearchedAppLandingLists.Clear();
            foreach (var app in found)
            {
                SearchedAppLandingLists.Add(app);
            }
            DataItems = new ObservableCollection<AppListData>
            {
                new AppListData
                {
                    Title = found.Count == 0 ? "No apps found for \"" + Searchedtext.Trim() + "\"" : "Search results (" + found.Count + ")",
                    AppList = found
                }
            };
        }

        void SearchCancel()
        {
            Searchedtext = "";
            SearchedAppLandingLists.Clear();
            ShowSections(allApps);
        }

        /// <summary>
        /// 0: no update; 1: an update is required; 2: an update is available.
        /// </summary>
        public async Task<int> CheckAppVersion()
        {
            return await WebServiceMethods.CheckAppVersionAsync(new AppUpdate
            {
                UserId = UserId,
                CurrentVersion = App.AppVersionName,
                Device_OS = DeviceOS
            });
        }

        /// <summary>
        /// The sender is the tapped frame of the login prompt. SKIP or CANCEL closes the prompt;
        /// LOGIN closes it and opens the sign-in.
        /// </summary>
        public async void ActionPopup_ActionEvent(object sender, EventArgs e)
        {
            try
            {
                string result = ((sender as Frame).Content as Button).Text;
                await _navigation.PopPopupAsync(true);
                if (result.ToLower() != "skip" && result.ToLower() != "cancel")
                {
                    App.LogInClickedAsync(_navigation);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens the tapped app: its store page for an app on a public store, else its details.
        /// </summary>
        public async Task MenuSelectedAsync(Apps app)
        {
            if (app == null)
            {
                return;
            }
            if (app.IsOnStore == 1)
            {
                await _navigation.PushPopupAsync(new UpdateAppPopupPage(app.APP_TITLE, app.App_URL, 3));
                return;
            }
            var texts = new Dictionary<AppStatus, string>
            {
                { AppStatus.Update, "Update" },
                { AppStatus.Installed, "Open" },
                { AppStatus.New, "Install" },
            };
            await _navigation.PushAsync(new AppLandingDetailPage(app, texts[StatusOf(app)]));
        }

        #endregion
    }
}
