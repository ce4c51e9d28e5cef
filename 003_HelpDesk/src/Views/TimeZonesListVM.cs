/*
 * Backs a page that lists time zones, filters them by a typed prefix and hands the chosen one back
 * to a callback request view model. The constructor starts loading the list. It comes from the
 * shared DataModel.TimeZoneMasterList cache, or, when that cache is null and the device is online,
 * from the web service, which also fills the cache. Search filters restart from the cached master
 * list rather than the current ZoneList, so both narrowing and widening a query work. Selecting an
 * item writes its time zone into the callback view model and pops the page.
 */
using HelpDesk.Miscellaneous;
using HelpDesk.Model;
using HelpDesk.Model.ServiceModel;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace HelpDesk.Views
{
    public class TimeZonesListVM : ObservableObject
    {

        INavigation navigation;
        /// <summary>
        /// The view model that opened this page; it receives the selected time zone.
        /// </summary>
        private RequestCallbackVM _requestCallbackVM;

        public ICommand BackCommand
        {
            // A new Command is built on each read of this property, wrapping the back navigation.
            get { return new Command(AsyncBackCommand); }
        }


        private CountryTimeZone _selectedZone;
        public CountryTimeZone SelectedZone
        {
            get { return _selectedZone; }
            set
            {
                //---callback query from list item selection
                SetProperty(ref _selectedZone, value);
                // A list control may set the selection to null, so only a real item is passed on
                // and closes the page.
                if (_selectedZone != null)
                {
                    _requestCallbackVM.SelectedZone = _selectedZone.TimeZone;
                    // PopAsync is not awaited, so the setter returns before the page has closed.
                    navigation.PopAsync();
                }
            }
        }

        private bool _isNoResultVisible;
        public bool IsNoResultVisible
        {
            get { return _isNoResultVisible; }
            set
            {
                SetProperty(ref _isNoResultVisible, value);
            }
        }

        private bool _isResultVisible = true;
        public bool IsResultVisible
        {
            get { return _isResultVisible; }
            set
            {
                SetProperty(ref _isResultVisible, value);
            }
        }
        private string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Filtering only runs once ZoneList has been loaded; text typed before that is
                // just stored.
                SetProperty(ref _searchText, value);

                //---Filter search result from given input
                if (ZoneList != null)
                {
                    // Empty text restores the full cached list and shows the results view.
                    if (string.IsNullOrEmpty(_searchText))
                    {
                        IsResultVisible = true;
                        IsNoResultVisible = false;
                        ZoneList = DataModel.TimeZoneMasterList;
                    }
                    else
                    {
                        IsResultVisible = true;
                        IsNoResultVisible = false;
                        ZoneList = DataModel.TimeZoneMasterList;
                        if ((ZoneList != null) && (ZoneList.Count != 0))
                        {
                            // Both sides are lowercased, so this is a case-insensitive prefix
                            // match on the name: "pa" keeps "Pacific" but not "Japan".
                            ZoneList = ZoneList.Where(c => c.TimeZoneName.ToLower().StartsWith(_searchText.ToLower())).ToList();

                        }
                        else
                        {
                            List<CountryTimeZone> list = new List<CountryTimeZone>();
                            list = DataModel.TimeZoneMasterList;
                            ZoneList = list.Where(c => c.TimeZoneName.ToLower().StartsWith(_searchText.ToLower())).ToList();
                        }
                        // An empty filtered list swaps the results view for the no-result message.
                        if (ZoneList.Count == 0)
                        {
                            IsResultVisible = false;
                            IsNoResultVisible = true;
                        }

                    }
                }
            }
        }
        private List<CountryTimeZone> _zoneList;

        public List<CountryTimeZone> ZoneList
        {
            get { return _zoneList; }
            set { SetProperty(ref _zoneList, value); }
        }

        public TimeZonesListVM(INavigation navigation, RequestCallbackVM requestCallbackVM)
        {
            this.navigation = navigation;
            this._requestCallbackVM = requestCallbackVM;
            FillTimeZones();

        }

        /// <summary>
        /// This is async void, so the constructor cannot await it and ZoneList is filled later.
        /// Exceptions are caught here and never reach the caller.
        /// </summary>
        public async void FillTimeZones()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The web service is only called while the shared cache is null; later pages
                    // reuse the cached list.
                    if (DataModel.TimeZoneMasterList == null)
                    {
                        TimeZoneResponse response = await WebServiceMethods.GetTimeZones();
                        if (response != null)
                        {
                            List<CountryTimeZone> zoneList = response.Tuple;
                            DataModel.TimeZoneMasterList = zoneList;
                            ZoneList = zoneList;
                            // The response also carries a token, which is stored in DataModel.
                            DataModel.Token = response.Token;
                        }

                    }
                    else
                    {
                        ZoneList = DataModel.TimeZoneMasterList;
                    }
                }
                else
                {
                    // When offline with no cache, the user is alerted and ZoneList stays null,
                    // which also keeps search filtering off.
                    if (DataModel.TimeZoneMasterList == null)
                    {
                        await CommonAlerts.ShowAlert("Alert", null, "Please check your internet connection", null, "OK");
                        return;
                    }
                    else
                    {
                        ZoneList = DataModel.TimeZoneMasterList;
                    }
                }
            }
            catch (Exception e)
            {

            }
        }
        async void AsyncBackCommand()
        {
            try
            {
                // Pops this page without changing the selected zone on the callback view model.
                await navigation.PopAsync();
            }
            catch (Exception e)
            {

            }
        }
    }
}
