/*
 * View model for a city search page. It loads the distinct city names from the address database
 * once and caches them in DataModel.CityMasterList. As the search text changes, it filters that
 * list by prefix. When a city is picked, it writes the city to the shared HomePageViewModel, pops
 * the page and replaces DataModel.NearbyOfficeList with that city's offices. The constructor
 * starts FillCities without awaiting it, so CityList may stay null until the database call
 * finishes.
 */
using FFImageLoading.Forms;
using HelpDesk.Database;
using HelpDesk.Model;
using HelpDesk.Model.ServiceModel;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HelpDesk.Views
{
    public class SearchLocationVm : ObservableObject
    {
        private INavigation navigation;
        private SearchLocation _searchPage;
        AddressDatabase addressDatabase;

        HomePageViewModel _homePageVM;

        /// <summary>
        /// Being expression-bodied, each read of this property builds a new Command instance.
        /// </summary>
        public ICommand BackCommand => new Command(AsyncBackCommand);
        public ICommand LogoutCommand => new Command(AsyncLogoutCommand);

        private bool _isResultVisible = true;
        private bool _isNoResultVisible;
        private string _selectedPlace;
        private List<string> _cityList;
        private string _searchText;

        public SearchLocationVm(INavigation navigation,
            HomePageViewModel homePageVM)
        {
            this.navigation = navigation;
            _homePageVM = homePageVM;
            addressDatabase = new AddressDatabase();
            FillCities();
        }


        /// <summary>
        /// Any exception from popping is swallowed so this async void handler cannot bring down the
        /// app.
        /// </summary>
        private async void AsyncBackCommand()
        {
            try
            {
                await navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        public bool IsNoResultVisible
        {
            get => _isNoResultVisible;
            set => SetProperty(ref _isNoResultVisible, value);
        }

        public bool IsResultVisible
        {
            get => _isResultVisible;
            set => SetProperty(ref _isResultVisible, value);
        }

        private async void AsyncLogoutCommand()
        {
            // The button labels go in as one pipe-separated string; this method only awaits Show
            // and does nothing with the choice itself.
            var deletePopUp = new CustomAlertPage(2, "IT Help",
                        "Are you sure to Logout the app?",
                        "No|Yes");
            await deletePopUp.Show();
        }

        public string SelectedPlace
        {
            get => _selectedPlace;
            set
            {
                SetProperty(ref _selectedPlace, value);
                // A null selection only stores the value, so clearing the selection never triggers
                // navigation or an office lookup.
                if (_selectedPlace != null)
                {
                    SetCityAndContactDetails();
                }
            }
        }



        public List<string> CityList
        {
            get => _cityList;
            set => SetProperty(ref _cityList, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                SetProperty(ref _searchText, value);
                // An empty or null search restores the full cached list and the result view.
                if(string.IsNullOrEmpty(_searchText))
                {
                    IsResultVisible = true;
                    IsNoResultVisible = false;
                    CityList = DataModel.CityMasterList;
                }
                else
                {
                    IsResultVisible = true;
                    IsNoResultVisible = false;
                    CityList = DataModel.CityMasterList;
                    // If the list is null or empty, filtering runs over DataModel.CityMasterList
                    // or a fresh empty list, so it never enumerates null. Both sides are
                    // lowercased, so "ch" against [Chennai, Delhi, chandigarh] gives [Chennai,
                    // chandigarh].
                    if (CityList != null && CityList.Count != 0)
                    {
                        CityList = (from c in CityList
                                    where c.ToLower().StartsWith(_searchText.ToLower())
                                    select c
                                    ).ToList();
                    }
                    else
                    {
                        List<string> cityList = new List<string>();

                        cityList = DataModel.CityMasterList ?? new List<string>();

                        CityList = (from c in cityList
                                    where c.ToLower().StartsWith(_searchText.ToLower())
                                    select c
                                 ).ToList();
                    }
                    // A search that matches nothing swaps the visible state to the no-result view.
                    if (CityList.Count == 0)
                    {
                        IsResultVisible = false;
                        IsNoResultVisible = true;
                    }
                }                



            }
        }

        /// <summary>
        /// The home page is updated and the page popped before the office query runs.
        /// NearbyOfficeList is replaced only when the query returns at least one row; otherwise the
        /// previous list stays.
        /// </summary>
        public async void SetCityAndContactDetails()
        {
            _homePageVM.PlaceName = _selectedPlace;
            _homePageVM.CitySelectionText = "CHANGE";
            _homePageVM._isCitySelected = true;
            await navigation.PopAsync();
            var countryList = await addressDatabase.GetOfficeByCity(_homePageVM.PlaceName);
            if (countryList != null && countryList.Count > 0)
            {
                // Each row is copied field by field into a new OfficeAddress.
                DataModel.NearbyOfficeList = countryList.Select(x => new OfficeAddress()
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
                    Region = x.Region,

                }).ToList();
            }

        }

        public async void FillCities()
        {
            // Only the first call queries the database; later instances reuse the cached list. If
            // the query returns null, both CityList and the cache stay null, so the next
            // construction tries again.
            if (DataModel.CityMasterList == null)
            {
                var countryList = await addressDatabase.GetAllAddress();
                if (countryList != null)
                {
                    // City names are deduplicated, then sorted with the default string comparer.
                    var cityList = (from m in countryList select m.City).Distinct().OrderBy(q => q).ToList();
                    CityList = cityList;
                    DataModel.CityMasterList = CityList;
                }

            }
            else
            {
                CityList = DataModel.CityMasterList;
            }

        }



    }
}
