/*
 * Backs the side menu. The constructor picks login or logout wording, plus a light or dark icon,
 * from the session flag and the app theme. Each command first closes the menu popup. The session
 * command either confirms and logs out, replacing the root with LoginPage and clearing
 * DataModel.Token, or, with no session, restarts at a PIN page. Region and PIN changes are pushed
 * onto the main page's stack rather than the popup's.
 */
using System.Windows.Input;
using PinAuthentication.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using HelpDesk.Model;
using Xamarin.Forms;
using static Xamarin.Essentials.AppInfo;
using HelpDesk.Miscellaneous;
using Plugin.Connectivity;

namespace HelpDesk.Views
{
    public class MenuPopupViewModel : ObservableObject
    {
        #region Instance variables
        INavigation _navigation;
        MenuPopup _menuPopupPage;
        /// <summary>
        /// Fixed at construction. LogoutClickAsync reads this field, not IsSession, so a generic
        /// login still takes the logout path.
        /// </summary>
        bool _isSessionActive;
        string _sessionName;
        bool _isSession;
        string _iconSource = "logout_purple.png";
        #endregion

        #region Constructor
        public MenuPopupViewModel(MenuPopup menuPopupPage, INavigation navigation,bool IsSessionActive)
        {
            _navigation = navigation;
            _menuPopupPage = menuPopupPage;
            _isSessionActive = IsSessionActive;
            if (IsSessionActive)
            {
                // RequestedTheme comes from the static AppInfo import. Any theme other than Light,
                // including unspecified, gets the dark icon.
                IconSource = RequestedTheme == AppTheme.Light ? "logout_purple.png" : "logout_purple_dark.png";
                SessionName = "Logout";
                IsSession = true;
            }
            else
            {
                IconSource = RequestedTheme == AppTheme.Light ? "login.png" : "login_dark.png";
                SessionName = "Login";
                IsSession = false;
            }
            // For a generic login IsSession is forced to false, while the name and icon stay on
            // Logout.
            if (DataModel.IsGenericLogin)
            { IsSession = false; }

            RegionCommand = new Command(RegionClickAsync);
            ChangePinCommand = new Command(ChangePinClickAsync);
            SessionCommand = new Command(LogoutClickAsync);
            BoxViewCommand = new Command(BoxViewClickAsync);
        }
        #endregion

        #region Command Properties
        public ICommand RegionCommand { get; set; }
        public ICommand ChangePinCommand { get; set; }
        public ICommand SessionCommand { get; set; }
        public ICommand BoxViewCommand { get; set; }
        #endregion

        #region Commands
        /// <summary>
        /// Pops the menu first, then pushes onto the main page's stack instead of _navigation.
        /// </summary>
        async void RegionClickAsync()
        {
            await _navigation.PopPopupAsync();
            await Application.Current.MainPage.Navigation.PushAsync(new PreferredRegion(true));
        }
        async void ChangePinClickAsync()
        {
            await _navigation.PopPopupAsync();
            await Application.Current.MainPage.Navigation.PushAsync(new ChangePinPage());
        }
        /// <summary>
        /// With a session, nothing happens unless the user confirms. The root page is replaced
        /// before the logout call, and the token is cleared after it whether or not the device is
        /// online.
        /// </summary>
        async void LogoutClickAsync()
        {
            if (_isSessionActive)
            {
                CustomAlertPage alertPopup = new CustomAlertPage(2, "IT Help", "Are you sure to Logout the app?", "No|Yes");
                bool response = await alertPopup.Show();
                if (response)
                {
                    await _navigation.PopPopupAsync();
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        // Skipped offline, so no logout request is sent, but the token is still
                        // cleared locally.
                        await WebServiceMethods.Logout();
                    }
                    DataModel.Token = "";
                }
            }
            else
            {
                await _navigation.PopPopupAsync();
                // Without a session, the menu offers login by restarting at a PIN page.
                Application.Current.MainPage = new NavigationPage(new MainPinPage(true));
            }
        }

        async void BoxViewClickAsync()
        {
            // Only closes the menu, with no other effect.
            await _navigation.PopPopupAsync();
        }

        #endregion

        #region Accessors

        public string SessionName
        {
            get { return _sessionName; }
            set { SetProperty(ref _sessionName, value); }
        }
        public string IconSource
        {
            get { return _iconSource; }
            set { SetProperty(ref _iconSource, value); }
        }
        public bool IsSession
        {
            get { return _isSession; }
            set { SetProperty(ref _isSession, value); }
        }

        #endregion

    }
}
