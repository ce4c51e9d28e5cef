/*
 * Backs a page that lists nearby offices and lets the user dial an office or help desk number, or
 * open map directions to an office. The constructor stores the navigation and the NearbyOffices
 * page, then starts FillOffices. FillOffices fills NearbyOfficesList from
 * DataModel.NearbyOfficeList when that is set, or from the web service otherwise, and passes the
 * same list to the page's SetMap. The call and navigate handlers share the IsLblEnabled flag: each
 * clears it on entry and sets it again when done, so taps that arrive while one is running are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using HelpDesk.DependencyServices;
using HelpDesk.Miscellaneous;
using HelpDesk.Model;
using HelpDesk.Model.ServiceModel;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using static HelpDesk.Model.DataModel;

namespace HelpDesk.Views
{
    public class NearbyOfficesVM : ObservableObject
    {
        /// <summary>
        /// Page navigation stack, used to go back, push pages and pop alert popups.
        /// </summary>
        INavigation navigation;

        /// <summary>
        /// The page this view model drives; FillOffices hands it the office list for its map.
        /// </summary>
        NearbyOffices _nearbyOffices;
        bool _isCallVisible;
        /// <summary>
        /// Starts true so the first tap on any call or navigate action is accepted.
        /// </summary>
        bool _isLblEnabled = true;
        List<OfficeAddress> nearbyOfficesList;
        OfficeAddress _selectedOffice;

        /// <summary>
        /// Each read of these command properties builds a new Command around the handler; no
        /// command object is kept.
        /// </summary>
        public ICommand BackCommand
        {
            get => new Command(AsyncBackCommand);
            
        }

        public ICommand CallHelpDeskCommand
        {
            get => new Command<OfficeAddress>(AsyncCallHelpDesk);
        }

        public ICommand CallOfficeCommand
        {
            get => new Command<OfficeAddress>(AsyncCallOfficeDesk);
        }

        public ICommand NavigateCommand
        {
            get => new Command<OfficeAddress>(NavigateClickAsync);
        }

       

        public bool IsCallVisible
        {
            get => _isCallVisible;
            set => SetProperty(ref _isCallVisible, value);
        }

        public bool IsLblEnabled
        {
            get => _isLblEnabled;
            set => SetProperty(ref _isLblEnabled, value);
        }

        public List<OfficeAddress> NearbyOfficesList
        {
            get => nearbyOfficesList;
            set => SetProperty(ref nearbyOfficesList, value);
        }
        public OfficeAddress SelectedOffice
        {
            get => _selectedOffice;
            set => SetProperty(ref _selectedOffice, value);
        }

        public NearbyOfficesVM(INavigation navigation, NearbyOffices nearbyOffices)
        {
            this.navigation = navigation;
            _nearbyOffices = nearbyOffices;
            FillOffices();
        }

        /// <summary>
        /// Because this is async void, the constructor returns before the list arrives, and the
        /// bound NearbyOfficesList and the map are filled later, when the awaited call completes.
        /// If the service returns null, neither is set.
        /// </summary>
        public async void FillOffices()
        {
            if(DataModel.NearbyOfficeList == null)
            {
                // An empty OfficeRequest is sent, and the offices are read from the response's
                // Tuple member.
                var officeResponse = await WebServiceMethods.GetOfficeAddress(new OfficeRequest());

                if (officeResponse != null)
                {
                    var listOffices = officeResponse.Tuple;

                    NearbyOfficesList = listOffices;
                    _nearbyOffices.SetMap(listOffices);
                }
            }
            else
            {
                NearbyOfficesList = DataModel.NearbyOfficeList;
                _nearbyOffices.SetMap(NearbyOfficesList);
            }

        }

        /// <summary>
        /// Dials the office's help desk number. A null or empty number only toggles the flag. A
        /// null office throws inside the try after the flag is cleared, and the catch sets it back.
        /// </summary>
        void AsyncCallHelpDesk(OfficeAddress office)
        {
            try
            {
                if (IsLblEnabled)
                {
                    IsLblEnabled = false;
                    if (!string.IsNullOrEmpty(office.HelpDeskPhoneNo))
                    {
                        // Removes every whitespace character before dialing, so "12 34 56" becomes
                        // "123456".
                        var phoneSanitize = string.Concat(office.HelpDeskPhoneNo.Where(c => !char.IsWhiteSpace(c)));
                        DependencyService.Get<IDialer>().Dial(phoneSanitize);
                    }
                    // If Dial throws, the catch restores IsLblEnabled, so later taps still work.
                    IsLblEnabled = true;
                }

            }
            catch (Exception)
            {
                IsLblEnabled = true;
            }
        }

        /// <summary>
        /// Works like AsyncCallHelpDesk but dials the office's own PhoneNo.
        /// </summary>
        void AsyncCallOfficeDesk(OfficeAddress office)
        {
            try
            {
                if (IsLblEnabled)
                {
                    IsLblEnabled = false;
                    if (!string.IsNullOrEmpty(office.PhoneNo))
                    {
                        var phoneSanitize = string.Concat(office.PhoneNo.Where(c => !char.IsWhiteSpace(c)));
                        DependencyService.Get<IDialer>().Dial(phoneSanitize);
                    }
                    IsLblEnabled = true;
                }

            }
            catch (Exception)
            {
                IsLblEnabled = true;
            }
        }

        async void AsyncGetDirections(OfficeAddress officeAddress)
        {

            if (IsLblEnabled)
            {
                IsLblEnabled = false;
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (CrossGeolocator.Current.IsGeolocationEnabled)
                    {
                        if (Latitude != 0 && Longitude != 0)
                        {
                            var destinationLatitude = officeAddress.Latitude;
                            var destinationLongitude = officeAddress.Longitude;

                            await navigation.PushAsync(new GetDirections(Latitude, Longitude, destinationLatitude, destinationLongitude));
                        }
                        else
                        {
                            await CommonAlerts.ShowAlert("Alert", null, "Current Location Not Available", null, "", 0, false);
                            await System.Threading.Tasks.Task.Delay(3000);
                            await navigation.PopPopupAsync();
                        }

                    }
                    else
                    {
                        HomePageDataModel.RequestPermissions();
                    }

                }
                else
                {
                    await CommonAlerts.ShowAlert("Alert", null, "Please check your internet connection", null, "OK", 0, true);
                }

                IsLblEnabled = true;
            }

        }

        /// <summary>
        /// Opens directions from the current position to the office through Device.OpenUri. It
        /// needs a connection, location services turned on and a known position. Each failed check
        /// takes its own branch, and every branch ends with the flag set back to true.
        /// </summary>
        async void NavigateClickAsync(OfficeAddress officeAddress)
        {

            if (IsLblEnabled)
            {
                IsLblEnabled = false;
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (CrossGeolocator.Current.IsGeolocationEnabled)
                    {
                        // A zero in either coordinate counts as no position, so a real reading of
                        // exactly 0 latitude or longitude also goes to the alert branch.
                        if (Latitude != 0 && Longitude != 0)
                        {
                            var originLatitude = Latitude;
                            var origonLongitude = Longitude;

                            var destinationLatitude = officeAddress.Latitude;
                            var destinationLongitude = officeAddress.Longitude;

                            // Coordinates are formatted with the invariant culture, so 12.5 is
                            // written as "12.5" and not "12,5" under a culture with a comma
                            // decimal separator. A comma decimal would clash with the comma that
                            // separates latitude from longitude.
                            var mapUri = new Uri("http://maps.google.com/maps?saddr=" + Convert.ToString(originLatitude, CultureInfo.InvariantCulture) + "," + Convert.ToString(origonLongitude, CultureInfo.InvariantCulture) + "&daddr=" + Convert.ToString(destinationLatitude, CultureInfo.InvariantCulture) + "," + Convert.ToString(destinationLongitude, CultureInfo.InvariantCulture) + "&directionsmode=transit");
                            if (Device.RuntimePlatform == "iOS")
                            {
                                Device.OpenUri(mapUri);
                            }
                            else
                            {
                                Device.OpenUri(mapUri);
                            }
                        }
                        else
                        {
                            // The alert is shown with no button, and three seconds later the top
                            // popup is popped.
                            await CommonAlerts.ShowAlert("Alert", null, "Location Not Available", null, "", 0, false);
                            await System.Threading.Tasks.Task.Delay(3000);
                            await navigation.PopPopupAsync();
                        }

                    }
                    else
                    {
                        // With location services off, permissions are requested and no map is
                        // opened.
                        HomePageDataModel.RequestPermissions();
                    }

                }
                else
                {
                    await CommonAlerts.ShowAlert("Alert", null, "Please check your internet connection", null, "OK", 0, true);
                }

                IsLblEnabled = true;
            }

        }

       
        /// <summary>
        /// Any exception from PopAsync is caught and ignored.
        /// </summary>
        async void AsyncBackCommand()
        {
            try
            {
                await navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }


    }
}
