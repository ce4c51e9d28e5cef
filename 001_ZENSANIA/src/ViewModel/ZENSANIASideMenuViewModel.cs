/*
 * Drives the side menu. The constructor wires the menu commands, sets the logo offsets for each
 * platform, and builds the display name and version. It also decides which of Login, Logout and
 * Change PIN are shown, along with the height and offset of the Change PIN row. Name and login
 * state are read once, at construction, from shared static state on DataModel, PinDataModel and
 * App. Each command closes the flyout or shows a popup before handing off to App-level navigation,
 * login or logout, and any failure shows an alert popup that is removed after two seconds.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ZENSANIA.Model;
using PinAuthentication.Models;
using PinAuthentication.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZENSANIA.ViewModel
{
    public class ZENSANIASideMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// The menu page; logout casts it to Page to show its confirmation alert.
        /// </summary>
        Views.Base.ZENSANIAMasterDetailPageMaster currentApp;
        string _versionNo;
        public string VersionNo
        {
            get
            {
                return this._versionNo;
            }
            set
            {
                SetProperty(ref _versionNo, value);
            }
        }

        /// <summary>
        /// Starts true; the guest check in the constructor sets its final value.
        /// </summary>
        bool _IsChangePinVisible = true;

        string _userNamee;

        public string UserName
        {
            get
            {
                return this._userNamee;
            }
            set
            {
                SetProperty(ref _userNamee, value);
            }
        }
        double _menuCGLogoTransX;
        public double MenuCGLogoTransX
        {
            get
            {
                return this._menuCGLogoTransX;
            }
            set
            {
                SetProperty(ref _menuCGLogoTransX, value);
            }
        }

        double _menuCGLogoTransY;
        public double MenuCGLogoTransY
        {
            get
            {
                return this._menuCGLogoTransY;
            }
            set
            {
                SetProperty(ref _menuCGLogoTransY, value);
            }

        }

        public bool IsChangePinVisible
        {
            get
            {
                return this._IsChangePinVisible;
            }
            set
            {
                SetProperty(ref _IsChangePinVisible, value);
            }
        }




        int _Translationy;

        public int Translationy
        {
            get
            {
                return this._Translationy;
            }
            set
            {
                SetProperty(ref _Translationy, value);
            }
        }

        int _ChangePinheight;

        public int ChangePinheight
        {
            get
            {
                return this._ChangePinheight;
            }
            set
            {
                SetProperty(ref _ChangePinheight, value);
            }
        }



        /// <summary>
        /// Both start true. The guest check in the constructor leaves exactly one of them true,
        /// unless the constructor fails before reaching it.
        /// </summary>
        bool _IsLogin = true;
        bool _IsLogout = true;


        public bool IsLogin
        {
            get
            {
                return this._IsLogin;
            }
            set
            {
                SetProperty(ref _IsLogin, value);
            }
        }
        public bool IsLogout
        {
            get
            {
                return this._IsLogout;
            }
            set
            {
                SetProperty(ref _IsLogout, value);
            }
        }


        public ICommand ChangePinClicked { get; set; }
        public ICommand LogoutClicked { get; set; }
        public ICommand LoginClicked { get; set; }
        public ICommand MyAppsClicked { get; set; }
        public ICommand UpdatesClicked { get; set; }

        /// <summary>
        /// Used for popups and for the login and logout hand-offs. Page pushes go through
        /// App.Navigationpage instead.
        /// </summary>
        INavigation navigation;

        public ZENSANIASideMenuViewModel(INavigation _navigation, Views.Base.ZENSANIAMasterDetailPageMaster _currentApp)
        {
            try
            {
                navigation = _navigation;
                currentApp = _currentApp;
                LoginClicked = new Command(async () => await LoginClickedAync());
                ChangePinClicked = new Command(async () => await ChangePinClickedAync());
                LogoutClicked = new Command(async () => await LogoutClickedAync());
                // MyAppsClicked binds the async void handler directly, whereas the other commands
                // wrap a Task-returning method in a lambda.
                MyAppsClicked = new Command(MyAppsClickedAsync);

                // Both platforms shift the logo 15 units to the right. Only the vertical offset
                // differs: 20 on Android and 25 elsewhere.
                if (Device.RuntimePlatform.ToLower() == "android")
                {
                    MenuCGLogoTransX = 15;
                    MenuCGLogoTransY = 20;
                }
                else
                {
                    MenuCGLogoTransX = 15;
                    MenuCGLogoTransY = 25;
                }

                if (DataModel.userdetails != null)
                {
                    // Only the first row of the user table supplies the name.
                    string FirstName = DataModel.userdetails.Table[0].User_FirstName;
                    string LastName = DataModel.userdetails.Table[0].User_LastName;

                    // If either part is non-null, the two are joined with a space and a null part
                    // adds nothing, so a first name alone gives that name followed by a space.
                    // When both parts are null, or there are no user details, the name falls back
                    // to Guest.
                    if (FirstName != null || LastName != null)
                    {
                        UserName = DataModel.userdetails.Table[0].User_FirstName + " " + DataModel.userdetails.Table[0].User_LastName;
                    }
                    else
                    {
                        UserName = "Guest";
                    }
                }
                else
                {
                    UserName = "Guest";
                }


                VersionNo = App.AppVersionName;

                // This early assignment is overwritten by the guest check below, which applies the
                // same rule for signed-in users.
                if (PinDataModel.IsGenericLogin)
                {
                    IsChangePinVisible = false;
                }


                // Defaults that match a hidden Change PIN row; both branches below assign these
                // values again.
                ChangePinheight = 0;
                Translationy = -12;
                // Guest state decides the final menu: a signed-in user sees Change PIN unless the
                // sign-in was a generic login. A 25-unit row with offset -1 is used when it shows;
                // height 0 with offset -12 is used when it is hidden.
                if (App.ISGuestUser)
                {
                    IsLogin = true;
                    IsLogout = false;
                    IsChangePinVisible = false;
                    ChangePinheight = 0;
                    Translationy = -12;
                }
                else
                {
                    IsLogin = false;
                    IsLogout = true;
                    // Example: a signed-in user with a generic login gets IsChangePinVisible
                    // false, height 0 and offset -12, the same layout a guest gets.
                    IsChangePinVisible = !PinDataModel.IsGenericLogin;
                    ChangePinheight = PinDataModel.IsGenericLogin ? 0 : 25;
                    Translationy = PinDataModel.IsGenericLogin ? -12 : -1;
                }

            }
            catch (Exception ex)
            {
                // A constructor cannot await, so the popup push is started without waiting and its
                // removal is scheduled on the main thread after two seconds.
                navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator"));
                Task.Delay(2000).ContinueWith(t => Device.BeginInvokeOnMainThread(() => navigation.PopPopupAsync()));
            }
        }
        async void MyAppsClickedAsync(object obj)
        {
            try
            {
                // Closes the flyout, then pushes My Apps onto the app-wide navigation page rather
                // than the stored navigation.
                App.MasterNavigationpage.IsPresented = false;
                await App.Navigationpage.PushAsync(new Views.MyAppsPage());

            }
            catch (Exception ex)
            {
                await navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator"));
                await Task.Delay(2000);
                await navigation.PopPopupAsync();
            }
        }


        public override void InitialiseVM(ContentPage _cp)
        {

        }
        public override void PopulateFromModel()
        {

        }

        public override void SyncToModel()
        {

        }
        public async Task ChangePinClickedAync()
        {
            try
            {
                App.MasterNavigationpage.IsPresented = false;
                // Same pattern as My Apps: the flyout is closed first and the page goes onto the
                // app-wide navigation page.
                await App.Navigationpage.PushAsync(new ChangePinPage());
            }
            catch (Exception ex)
            {
                await navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator"));
                await Task.Delay(2000);
                await navigation.PopPopupAsync();
            }

        }
        public async Task LogoutClickedAync()
        {
            try
            {
                // Sets App.ISLoginClicked, then covers the logout with a loading popup.
                App.ISLoginClicked = true;
                await navigation.PushPopupAsync(new AuthLoadingPopup(null, "Please Wait..."));
                // Called without await, so the loading popup is popped and the success alert is
                // shown as soon as this call returns control.
                App.NewLogOutClickedAsync(navigation);
                await navigation.PopPopupAsync();

                // The alert is shown on the menu page passed to the constructor.
                await ((Page)currentApp).DisplayAlert("", "Successfully logged out", "Ok");
            }
            catch (Exception ex)
            {
                await navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator"));
                await Task.Delay(2000);
                await navigation.PopPopupAsync();
            }
        }
        public async Task LoginClickedAync()
        {
            try
            {
                // Login is handed entirely to App.LogInClickedAsync with the stored navigation. It
                // is called without await, so this method finishes as soon as the call returns
                // control.
                App.LogInClickedAsync(navigation);
            }
            catch (Exception ex)
            {
                await navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator"));
                await Task.Delay(2000);
                await navigation.PopPopupAsync();
            }
        }
    }
}
