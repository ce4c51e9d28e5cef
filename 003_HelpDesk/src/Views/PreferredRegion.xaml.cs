/*
 * Shows a list of regions so the user can pick one, then saves the choice and moves on. The page
 * only sets up the view model and clears list selection on tap. The view model loads rows from
 * AddressDatabase in FillRegions, keeps the picked name in selectedRegion, marks at most one row
 * through IsSelected and switches the submit button to its active colors. SubmitClickAsync writes
 * the choice, reads the stored region back, and copies its help desk numbers and a region label
 * into HomePageDataModel.
 */
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HelpDesk.Model;
using HelpDesk.Model.ServiceModel;
using HelpDesk.Database;
using static HelpDesk.Model.DataModel;
using HelpDesk.Converters;
using System.Net.Http;
using Newtonsoft.Json;
using HelpDesk.Miscellaneous;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace HelpDesk.Views
{
    public partial class PreferredRegion : ContentPage
    {
        
        public PreferredRegion(bool isBackEnabled)
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);
                // isBackEnabled decides whether submitting pops back to the previous page or
                // replaces the app's main page.
                this.BindingContext = new PreferredRegionViewModel(Navigation,isBackEnabled);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clearing SelectedItem means the list itself keeps no selection, and the chosen row is
        /// tracked only through RegionVm.IsSelected.
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }

    public class PreferredRegionViewModel : ObservableObject
    {
        readonly INavigation _navigation;
        RegionVm currentRegion;
        /// <summary>
        /// Name of the chosen region; SubmitClickAsync acts only when it is non-empty.
        /// </summary>
        string selectedRegion;
        AddressDatabase _database;

        /// <summary>
        /// This field is static, so every PreferredRegionViewModel instance shares one list, and a
        /// new instance's FillRegions replaces it for all of them.
        /// </summary>
        static List<RegionVm> _regionList;       
        RegionVm _selectedRegion;
        bool _isBackEnabled;
        /// <summary>
        /// These are the inactive button colors, used until a region is selected or loaded as
        /// selected.
        /// </summary>
        string _buttonTextColor = "#2b0a3d";
        string _buttonBackgroundColor = "#ececec";

        public PreferredRegionViewModel(INavigation navigation, bool isBackEnabled)
        {
            _navigation = navigation;
            _database = new AddressDatabase();
            IsBackEnabled = isBackEnabled;
            BackCommand = new Command(BackClickAsync);
            SelectRegionCommand = new Command<RegionVm>(SelectRegionAsync);
            SubmitCommand = new Command(SubmitClickAsync);
            currentRegion = new RegionVm();
            FillRegions();
        }

        public ICommand BackCommand { get; set; }
        public ICommand SelectRegionCommand { get; set; }
        public ICommand SubmitCommand { get; set; }

        async void BackClickAsync()
        {
            await _navigation.PopAsync();
        }
        /// <summary>
        /// The name is stored even when empty; in that case no row changes and Submit later shows
        /// the alert. Otherwise all rows are cleared and the first row with a matching name is
        /// marked, so at most one row stays selected.
        /// </summary>
        void SelectRegionAsync(RegionVm region)
        {
            selectedRegion = region.RegionName;
            if (!string.IsNullOrEmpty(region.RegionName))
            {
                RegionList.ForEach(m => m.IsSelected = false);

                var region1 = RegionList.Where(m => m.RegionName == region.RegionName).FirstOrDefault();
                if (region1!=null)
                {
                    region1.IsSelected = true;
                    ButtonTextColor = "#ffffff";
                    // The active background depends on the system theme: "#2b0a3d" in the light
                    // theme and "#24ACDA" in any other.
                    ButtonBackgroundColor = (AppInfo.RequestedTheme==AppTheme.Light)? "#2b0a3d": "#24ACDA";
                    
                }
            }
        }
        async void SubmitClickAsync()
        {
            if (!string.IsNullOrEmpty(selectedRegion))
            {
                var region  = new RegionDetails
                {
                    RegionName = selectedRegion
                };
               
                // The region is read back after the update so the help desk numbers copied below
                // match what the database now holds.
                await _database.UpdateRegionAsync(region);
                var currentRegion = await _database.GetSelectedRegion();
                if (IsBackEnabled)
                {
                    await _navigation.PopAsync();
                    // Both branches build the same label; for example, "Europe" gives "(Europe
                    // Region)".
                    DataModel.HomePageDataModel.Region = "(" + selectedRegion + " Region" + ")";
                }
                else
                {                   
                    App.Current.MainPage = new NavigationPage(new HomePage());
                    DataModel.HomePageDataModel.Region = "(" + selectedRegion + " Region" + ")";
                }

                if (currentRegion != null)
                {
                    HomePageDataModel.IntlNo = currentRegion.GlobalHelpdeskno;
                    HomePageDataModel.HelpDeskNumber = currentRegion.HelpDeskNo;
                    // A null or empty HelpDeskNo marks the help number as unavailable.
                    HomePageDataModel.IsHelpNumberAvailable = !string.IsNullOrEmpty(currentRegion.HelpDeskNo);
                }
                
              
            }
            else
            {
                // The alert is shown with no button, and the top popup is popped three seconds
                // later.
                await CommonAlerts.ShowAlert("Alert", null, "Please Select a Region!", null, "", 0, false);
                await System.Threading.Tasks.Task.Delay(3000);
                await _navigation.PopPopupAsync();
                
            }
        }

        public List<RegionVm> RegionList
        {
            get => _regionList;

            set => SetProperty(ref _regionList, value);
        }

        public RegionVm SelectedRegion
        {
            get => _selectedRegion;
            set => SetProperty(ref _selectedRegion, value);
        }
        public bool IsBackEnabled
        {
            get => _isBackEnabled;
            set => SetProperty(ref _isBackEnabled, value);
        }
        public string ButtonTextColor
        {
            get => _buttonTextColor;
            set => SetProperty(ref _buttonTextColor, value);
        }
        public string ButtonBackgroundColor
        {
            get => _buttonBackgroundColor;
            set => SetProperty(ref _buttonBackgroundColor, value);
        }
        public async void FillRegions()
        {
           // The list is set to empty first, so the view shows no rows until the database call
           // completes. If GetAllRegions returns null, the list stays empty.
           RegionList = new List<RegionVm>();
                      
            var regionList = await _database.GetAllRegions();
            if (regionList != null)
            {
                // A row already flagged IsSelected in the database result restores the earlier
                // choice and the active button colors.
                RegionVm region = regionList.Where(mn => mn.IsSelected == true).FirstOrDefault();
                if(region!=null)
                {
                    selectedRegion = region.RegionName;
                    ButtonTextColor = "#ffffff";
                    ButtonBackgroundColor = (AppInfo.RequestedTheme == AppTheme.Light) ? "#2b0a3d" : "#24ACDA";
                }
                else
                {
                    ButtonTextColor = "#2b0a3d";
                    ButtonBackgroundColor = "#ececec";
                }
                RegionList = regionList;              

             }
        }
    }

    /// <summary>
    /// Each row raises its own change notifications, so flipping IsSelected updates that row
    /// without replacing RegionList.
    /// </summary>
    public class RegionVm:ObservableObject
    {
        string _regionName;
        string _iconSource;
        bool _isSelected;
        public string RegionName
        {
            get => _regionName;

            set => SetProperty(ref _regionName, value);
        }

        public string IconSource
        {
            get => _iconSource;

            set => SetProperty(ref _iconSource, value);
        }
        public bool IsSelected
        {
            get => _isSelected;

            set => SetProperty(ref _isSelected, value);
        }
    }

}
