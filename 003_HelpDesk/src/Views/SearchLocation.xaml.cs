/*
 * Search page that hides its navigation bar and binds to a view model built from its own
 * Navigation and the home page view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HelpDesk.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchLocation : ContentPage
    {
		public SearchLocation(HomePageViewModel homePageVM)
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
			BindingContext = new SearchLocationVm(Navigation, homePageVM);
		}

        /// <summary>
        /// Clearing the selection removes the row highlight after each tap.
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e) => ((ListView)sender).SelectedItem = null;

		private void location_Tapped(object sender, EventArgs e) => searchBar.Focus();
    }
}
