using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HelpDesk.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeZonesList : ContentPage
    {
        #region Constructor

        /// <summary>
        /// TimeZonesList ContentPage constructor.
        /// </summary>
        public TimeZonesList(RequestCallbackVM requestCallbackVM)
        {
            // Any exception from building the page is swallowed, so a failure here leaves a page
            // without bindings or with the navigation bar still shown instead of crashing.
            try
            {
                InitializeComponent();
                // The view model receives this page's Navigation and the caller's view model, so
                // the back command and the chosen zone can reach the callback request.
                BindingContext = new TimeZonesListVM(Navigation,requestCallbackVM);
                NavigationPage.SetHasNavigationBar(this, false);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Listview itemtapped
        /// </summary>
        /// <param name="sender">parameter</param>
        /// <param name="e">parameter </param>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Timezone search focus on tapped
        /// </summary>
        /// <param name="sender"> parameter </param>
        /// <param name="e"> parameter </param>
        private void timeZone_Tapped(object sender, EventArgs e)
        {
            // Tapping anywhere in the search row, including the icon, moves focus to the entry.
            searchBar.Focus();
        }

        #endregion
    }
}
