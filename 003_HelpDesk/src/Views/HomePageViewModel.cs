/*
 * Drives the home screen. The constructor wires the commands, asks for location permission when
 * online, warns when there is no token, and starts a chain of service calls: time zones, then
 * office addresses and regions into the local AddressDatabase, then employee contacts. A location
 * lookup turns the device position into a city, builds request objects from it, and fetches nearby
 * offices and a time zone into the shared DataModel. All command handlers share the static
 * IsLblEnabled guard. Two flags carry a pending lookup across a trip to the device location
 * settings, and OnAppearing resumes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using HelpDesk.Database;
using HelpDesk.DependencyServices;
using HelpDesk.Miscellaneous;
using HelpDesk.Model;
using HelpDesk.Model.ServiceModel;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using PinAuthentication.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using static Xamarin.Essentials.AppInfo;

namespace HelpDesk.Views
{
    public class HomePageViewModel : ObservableObject
    {
        #region Services
        /// <summary>
        /// GetLocationDetails fills this from the geocoded address, and GetSupportContact sends it,
        /// so it holds nothing useful before a lookup succeeds.
        /// </summary>
        public SupportRequest supportRequest;
        /// <summary>
        /// Starts empty and is rebuilt from each geocoded address before it is passed to
        /// GetOfficeAddress.
        /// </summary>
        public OfficeRequest officeRequest;

        readonly AddressDatabase _database;
        #endregion

        #region Instance Variable
        /// <summary>
        /// This field is static, so every HomePageViewModel instance shares one re-entry guard. A
        /// handler returns at once while the guard is false and sets it back to true when it
        /// finishes.
        /// </summary>
        private static bool _isLblEnabled = true;
        /// <summary>
        /// Set after a lookup yields a locality. GetNearbyOfficesAsync uses it to choose between
        /// the "select a city" alert and the "no offices" alert.
        /// </summary>
        public bool _isCitySelected;
        /// <summary>
        /// This flag and _GotLocationsflag are set together before the user is sent to enable
        /// location or open settings. OnAppearing reruns the lookup only when both are true and
        /// location is on, then clears both so the lookup runs once.
        /// </summary>
        public bool _NearByOfficeFrameClicked;
        public bool _GotLocationsflag;
        HomePage _homePage;
        INavigation _navigation;
        bool _isPermissionGranted;
        string _intlNo;
        string _region;
        /// <summary>
        /// This prompt and "SELECT" become the locality and "CHANGE" after a successful lookup.
        /// </summary>
        string _placeName = "Please select a location";
        string _citySelectionText = "SELECT";
        string _helpDeskNumber = "+91 90 0000 0000";
        bool _isHelpNumberAvailable;
        public string timeZone { get; set; }
        #endregion

        #region Constructor
        public HomePageViewModel(HomePage homePage, INavigation navigation)
        {
            // Resets the static guard, which an earlier instance may have left in either state.
            IsLblEnabled = true;
            _homePage = homePage;
            _navigation = navigation;
            // Other code reaches the home view model through DataModel, so the most recently built
            // instance replaces any earlier one there.
            DataModel.HomePageDataModel = this;
            _database = new AddressDatabase();
            officeRequest = new OfficeRequest();
            _NearByOfficeFrameClicked = false;

            MoreCommand = new Command(MoreClickAsync);
            SelectCityCommand = new Command(SelectCityAsync);
            CallHelpDeskCommand = new Command(CallHelpDeskAsync);
            RequestCallbackCommand = new Command(RequestCallbackAsync);
            NearbyOfficesCommand = new Command(GetNearbyOfficesAsync);
            CallIntlNoCommand = new Command(CallIntlNoAsync);

            // Permission is only requested online. GetLocationDetails also does nothing without
            // connectivity.
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                RequestPermissions();
            }

            // These async void calls are not awaited, so the offline alert and the service chain
            // run alongside the rest of construction.
            ShowOfflineModeAlert();

            GetTimeZoneMaster();
        }
        #endregion

        #region Overrides
        public virtual async void OnAppearing()
        {
            IsLblEnabled = true;
            if (CrossGeolocator.Current.IsGeolocationEnabled && _GotLocationsflag && _NearByOfficeFrameClicked)
            {
                _NearByOfficeFrameClicked = false;
                _GotLocationsflag = false;
                await GetLocationDetails();
            }
        }
        #endregion

        #region Private Methods
        private async void ShowOfflineModeAlert()
        {
            // An empty token marks offline mode. The same check decides callback access and the
            // menu's Login/Logout state.
            if (string.IsNullOrEmpty(DataModel.Token))
            {
                await Task.Delay(100);
                await CommonAlerts.ShowAlert("IT Help", null, "Application is in Offline Mode", null, "OK", 0, true);
            }
        }

        /// <summary>
        /// Fetches every office address, copies each item field by field into AddressDetails, and
        /// stores the list locally. It then does the same for regions and finally starts the
        /// employee-contact fetch. A null or empty address response skips only the address insert;
        /// regions and contacts are still fetched.
        /// </summary>
        private async void InsertAllAddressAsync()
        {
            OfficeAddressResponse webResponse = await WebServiceMethods.GetAllOfficeAddress();
            if (webResponse != null)
            {
                if (webResponse.Tuple != null)
                {
                    if (webResponse.Tuple.Count > 0)
                    {
                        List<AddressDetails> allOfficeAddressList = webResponse.Tuple.Select(x => new AddressDetails()
                        {
                            BuildingAddress = x.BuildingAddress,
                            Area = x.Area,
                            BuildingName = x.BuildingName,
                            City = x.City,
                            Country = x.Country,
                            State = x.State,
                            HelpDeskPhoneNo = x.HelpDeskPhoneNo,
                            Latitude = x.Latitude,
                            Longitude = x.Longitude,
                            PhoneNo = x.PhoneNo,
                            PinCode = x.PinCode,
                            Region = x.Region
                        }).ToList();

                        // Each successful response overwrites DataModel.Token, so later requests
                        // carry the newest token.
                        DataModel.Token = webResponse.Token;
                        await _database.InserAllAddressAsync(allOfficeAddressList);
                    }
                }
            }
            // The regions go into the same database, for the preferred region and its numbers.
            RegionResponse regionResponse = await WebServiceMethods.GetRegions();
            if (regionResponse?.Tuple != null)
            {
                DataModel.Token = regionResponse.Token;
                await _database.InsertAllRegionsAsync(regionResponse.Tuple.Select(r => new RegionDetails { RegionName = r.RegionName, GlobalHelpdeskno = r.GlobalHelpdeskno, HelpDeskNo = r.HelpDeskNo }).ToList());
                (Application.Current as App)?.SetHomePage();
            }
            // Not awaited, so the contact fetch runs on its own after the region step.
            GetEmpContact();
        }

        /// <summary>
        /// Has three outcomes. Without permission it asks again. With location off it marks a
        /// pending request and asks the platform to enable location. Otherwise it opens
        /// NearbyOffices if a list was fetched, or shows one of two alerts.
        /// </summary>
        private async void GetNearbyOfficesAsync()
        {
            try
            {
                // An ignored tap returns before touching the guard, so the handler already running
                // is the one that restores it.
                if (!IsLblEnabled) return; IsLblEnabled = false;

                if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location) != PermissionStatus.Granted)
                {
                    RequestPermissions();
                }
                else if (!CrossGeolocator.Current.IsGeolocationEnabled)
                {
                    _NearByOfficeFrameClicked = true;
                    _GotLocationsflag = true;
                    // The lookup itself resumes in OnAppearing once the user returns with location
                    // enabled.
                    DependencyService.Get<ILocation>().EnableLocation();
                }
                else
                {
                    // A non-null list means GetOfficeAddress stored at least one office. A
                    // response with zero offices never sets this list.
                    if (DataModel.NearbyOfficeList != null)
                    {
                        _NearByOfficeFrameClicked = false;
                        _GotLocationsflag = false;
                        await _navigation.PushAsync(new NearbyOffices());
                    }
                    else if (!_isCitySelected)
                    {
                        // The alert has no button text and is closed by popping the top popup
                        // after 3000 ms.
                        await CommonAlerts.ShowAlert("Alert", null, "Please Select a City!", null, "", 0, false);
                        await Task.Delay(3000);
                        await _navigation.PopPopupAsync();
                    }
                    else
                    {
                        await CommonAlerts.ShowAlert("Alert", null, "No Nearby Offices available!", null, "", 0, false);
                        await Task.Delay(3000);
                        await _navigation.PopPopupAsync();
                    }
                }
            }
            catch (Exception) { }
            // Also reached after the catch, so the guard is restored when a step inside the try
            // throws.
            IsLblEnabled = true;
        }

        private async void RequestCallbackAsync()
        {
            // Same guard pattern as the other handlers: a tap while another handler runs is
            // dropped.
            if (!IsLblEnabled) return; IsLblEnabled = false;
            if (string.IsNullOrEmpty(DataModel.Token))
            {
                // Without a token the user is offered login. Accepting replaces the whole
                // navigation root with a PIN page, so this view model's stack is left behind.
                CustomAlertPage alertPopup = new CustomAlertPage(2, "IT Help", "You need to Login to request a callback", "Cancel|Login");
                bool response = await alertPopup.Show();
                if (response)
                {
                    Application.Current.MainPage = new NavigationPage(new MainPinPage(true));
                }
            }
            else
            {
                await _navigation.PushAsync(new RequestCallback(timeZone));
            }
            IsLblEnabled = true;
        }

        private void CallHelpDeskAsync()
        {
            if (!IsLblEnabled) return; IsLblEnabled = false;
            if (!string.IsNullOrEmpty(HelpDeskNumber))
            {
                // Removes every whitespace character before dialing, for example "12 34 56"
                // becomes "123456".
                string helpDeskNo = new string(HelpDeskNumber.Where(c => !char.IsWhiteSpace(c)).ToArray());
                DependencyService.Get<IDialer>().Dial(helpDeskNo);
            }
            IsLblEnabled = true;
        }
        private void CallIntlNoAsync()
        {
            if (!IsLblEnabled) return; IsLblEnabled = false;
            if (!string.IsNullOrEmpty(IntlNo))
            {
                // Uses the same whitespace stripping as CallHelpDeskAsync. IntlNo has no initial
                // value, so nothing is dialed until something sets it.
                string helpDeskNo = new string(IntlNo.Where(c => !char.IsWhiteSpace(c)).ToArray());
                DependencyService.Get<IDialer>().Dial(helpDeskNo);
            }
            IsLblEnabled = true;
        }

        private async void SelectCityAsync()
        {
            if (!IsLblEnabled) return; IsLblEnabled = false;
            // The guard is released once the push completes, not when the user leaves
            // SearchLocation.
            await _navigation.PushAsync(new SearchLocation(this));
            IsLblEnabled = true;
        }

        private async void MoreClickAsync()
        {
            if (!IsLblEnabled) return; IsLblEnabled = false;

            // The menu's mode follows the token: an empty token builds it in Login mode, otherwise
            // in Logout mode.
            if (string.IsNullOrEmpty(DataModel.Token))
            {
                await _navigation.PushPopupAsync(new MenuPopup(false), false);
            }
            else
            {
                await _navigation.PushPopupAsync(new MenuPopup(true), false);
            }

            // Keeps the guard for another 500 ms after the popup appears, so a quick second tap
            // cannot open a second menu.
            await Task.Delay(500);
            IsLblEnabled = true;
        }

        /// <summary>
        /// Checks the location permission, shows a rationale popup if the platform asks for one,
        /// then requests the permission. If granted with location off, it defers the lookup to
        /// OnAppearing; if granted with location on, it runs the lookup now. Any other status
        /// except Unknown offers to open settings and also marks the lookup as pending.
        /// </summary>
        public async void RequestPermissions()
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                if (status != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
                    {
                        await Application.Current.MainPage.Navigation.PushPopupAsync(new AlertPopup("Permission", null, "This app needs access to Location Services.", "", "OK", 0, true), true);
                    }

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Location });
                    // The result dictionary is keyed by permission, so the granted or refused
                    // value for Location replaces the earlier status.
                    status = results[Permission.Location];
                }

                if (status == PermissionStatus.Granted)
                {
                    if (!CrossGeolocator.Current.IsGeolocationEnabled)
                    {
                        _GotLocationsflag = true;
                        _NearByOfficeFrameClicked = true;
                        DependencyService.Get<ILocation>().EnableLocation();
                    }
                    else
                    {
                        await GetLocationDetails();
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    CustomAlertPage alertPopup = new CustomAlertPage(2, "Permission", "This app needs access to Location Services.", "Cancel|Settings");
                    bool response = await alertPopup.Show();
                    if (response)
                    {
                        _GotLocationsflag = true;
                        _NearByOfficeFrameClicked = true;
                        DependencyService.Get<ILocation>().OpenSetting();
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Shows a loading popup, reads one position with a 30-second timeout, and reverse-geocodes
        /// it. It records the first address's locality and coordinates in the bound properties,
        /// DataModel and both request objects, then starts the office and time-zone fetches without
        /// waiting. When offline or with location off, it shows nothing and changes nothing.
        /// </summary>
        public async Task GetLocationDetails()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected && CrossGeolocator.Current.IsGeolocationEnabled)
                {
                    await _navigation.PushPopupAsync(new LoadingPopup(null, "Fetching location details..."), true);

                    // DataModel.IsBusyFetchingLocation stops two lookups from reading the position
                    // at once. A second caller still pushes and pops its own loading popup but
                    // skips the read.
                    if (!DataModel.IsBusyFetchingLocation)
                    {
                        DataModel.IsBusyFetchingLocation = true;
                        var position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(30));
                        CrossGeolocator.Current.DesiredAccuracy = 50;//50 meters accuracy

                        if (position != null)
                        {
                            Position p = new Position(position.Latitude, position.Longitude);
                            var data = await CrossGeolocator.Current.GetAddressesForPositionAsync(p, null);
                            if (data != null)
                            {
                                var addresses = data.ToList();
                                // Only the first geocoded address is used; an empty result throws
                                // here and the catch clears the busy flag and closes the loading
                                // popup.
                                PlaceName = addresses[0].Locality;
                                CitySelectionText = "CHANGE";
                                _isCitySelected = true;
                                DataModel.Latitude = addresses[0].Latitude;
                                DataModel.Longitude = addresses[0].Longitude;
                                supportRequest = new SupportRequest()
                                {
                                    City = addresses[0].Locality,
                                    Latitude = addresses[0].Latitude,
                                    Longitude = addresses[0].Longitude,
                                    SessionID = DataModel.SessionId,
                                    Token = DataModel.Token
                                };

                                officeRequest = new OfficeRequest()
                                {
                                    City = addresses[0].Locality,
                                    Latitude = addresses[0].Latitude,
                                    Longitude = addresses[0].Longitude,
                                    SessionID = DataModel.SessionId,
                                    Token = DataModel.Token
                                };
                                // Both calls are async void and not awaited, so the popup below
                                // usually closes before the office list or time zone arrives.
                                // NearbyOfficeList fills in only when the web call returns.
                                GetOfficeAddress(officeRequest);
                                GetTimeZoneFromLocation();
                            }
                        }
                    }
                    DataModel.IsBusyFetchingLocation = false;
                    // Closes the popup pushed above, whether or not this caller did the read.
                    await _navigation.PopPopupAsync(true);
                }
            }
            catch (Exception)
            {
                // No position (permission refused, no fix): the lookup ends as it does otherwise.
                DataModel.IsBusyFetchingLocation = false;
                await _navigation.PopPopupAsync(true);
            }
        }
        #endregion

        #region Service Calls
        /// <summary>
        /// Online, it loads the time-zone master list and then starts InsertAllAddressAsync even if
        /// the time-zone response was null. Offline, it only shows an alert.
        /// </summary>
        public async void GetTimeZoneMaster()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                TimeZoneResponse webResponse = await WebServiceMethods.GetTimeZones();
                if (webResponse != null)
                {
                    DataModel.TimeZoneMasterList = webResponse.Tuple;
                    DataModel.Token = webResponse.Token;
                }

                InsertAllAddressAsync();
            }
            else
            {
                await CommonAlerts.ShowAlert("IT Help", null, "Please check your internet connection", null, "OK", 0, true);
            }
        }
        /// <summary>
        /// Online, the number comes from the web service for supportRequest. Offline, it is looked
        /// up in the local database by PlaceName, the city shown on screen. A null offline record
        /// leaves IsHelpNumberAvailable unchanged, while an empty phone number clears it and shows
        /// a timed alert.
        /// </summary>
        public async void GetSupportContact()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                SupportContactResponse webResponse = await WebServiceMethods.GetSupportContact(supportRequest);
                if (webResponse != null)
                {
                    if (!string.IsNullOrEmpty(webResponse.Tuple))
                    {
                        IsHelpNumberAvailable = true;
                        HelpDeskNumber = webResponse.Tuple;
                        DataModel.Token = webResponse.Token;
                    }
                    else
                    {
                        IsHelpNumberAvailable = false;
                    }
                }
            }
            else
            {
                AddressDetails webResponse = await _database.GetContactByCity(PlaceName);
                if (webResponse != null)
                {
                    if (!string.IsNullOrEmpty(webResponse.HelpDeskPhoneNo))
                    {
                        IsHelpNumberAvailable = true;
                        HelpDeskNumber = webResponse.HelpDeskPhoneNo;
                    }
                    else
                    {
                        IsHelpNumberAvailable = false;
                        await CommonAlerts.ShowAlert("Alert", null, "No Support Contact Available for Selected City!", null, "", 0, false);
                        await Task.Delay(3000);
                        await _navigation.PopPopupAsync();
                    }
                }
            }
        }
        /// <summary>
        /// Stores offices only when the response has at least one. An empty list leaves any earlier
        /// DataModel.NearbyOfficeList in place.
        /// </summary>
        public async void GetOfficeAddress(OfficeRequest officeRequest)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                OfficeAddressResponse officeAddressResponse = await WebServiceMethods.GetOfficeAddress(officeRequest);
                if (officeAddressResponse != null)
                {
                    if (officeAddressResponse.Tuple != null)
                    {
                        if (officeAddressResponse.Tuple.Count > 0)
                        {
                            DataModel.NearbyOfficeList = officeAddressResponse.Tuple;
                            DataModel.Token = officeAddressResponse.Token;
                        }
                    }
                }
            }
            else
            {
                await CommonAlerts.ShowAlert("IT Help", null, "Please check your internet connection", null, "OK", 0, false);
            }
        }

        public async void GetTimeZoneFromLocation()
        {
            // Stores whatever the service returns, null included, with no check.
            DataModel.timeZoneResponse = await WebServiceMethods.GetTimeZoneFromLocation();
        }

        /// <summary>
        /// Keeps the previous contact data when the response or its Tuple is null.
        /// </summary>
        public async void GetEmpContact()
        {
            EmpContactResponse webResponse = await WebServiceMethods.GetEmployeeContact();
            if (webResponse != null)
            {
                if (webResponse.Tuple != null)
                {
                    DataModel.empContactResponse = webResponse.Tuple;
                    DataModel.Token = webResponse.Token;
                }
            }
        }
        /// <summary>
        /// Accepting replaces the root with a PIN page and clears the token and the nearby-office
        /// list, so a later nearby-offices tap fetches fresh data instead of reusing the old list.
        /// </summary>
        public async void ShowLoginAlert()
        {
            CustomAlertPage alertPopup = new CustomAlertPage(2, "IT Help", "Your Internet Connection is now Active, Do you want to Login?", "Cancel|Login");
            bool response = await alertPopup.Show();
            if (response)
            {
                Application.Current.MainPage = new NavigationPage(new MainPinPage(true));
                DataModel.Token = "";
                DataModel.NearbyOfficeList = null;
            }
        }


        #endregion

        #region Command Properties
        public ICommand MoreCommand { get; set; }
        public ICommand SelectCityCommand { get; set; }
        public ICommand CallHelpDeskCommand { get; set; }
        public ICommand RequestCallbackCommand { get; set; }
        public ICommand NearbyOfficesCommand { get; set; }
        public ICommand CallIntlNoCommand { get; set; }
        #endregion

        #region Accessors
        public string PlaceName
        {
            get { return _placeName; }
            set { SetProperty(ref _placeName, value); }
        }
        public string CitySelectionText
        {
            get { return _citySelectionText; }
            set { SetProperty(ref _citySelectionText, value); }
        }
        public string HelpDeskNumber
        {
            get { return _helpDeskNumber; }
            set { SetProperty(ref _helpDeskNumber, value); }
        }
        public string IntlNo
        {
            get { return _intlNo; }
            set { SetProperty(ref _intlNo, value); }
        }
        public string Region
        {
            get { return _region; }
            set { SetProperty(ref _region, value); }
        }
        public bool IsHelpNumberAvailable
        {
            get { return _isHelpNumberAvailable; }
            set { SetProperty(ref _isHelpNumberAvailable, value); }
        }
        /// <summary>
        /// Backed by the static field, so a value set through any instance is the value every
        /// instance reads.
        /// </summary>
        public bool IsLblEnabled
        {
            get { return _isLblEnabled; }
            set { SetProperty(ref _isLblEnabled, value); }
        }
        #endregion
    }
}
