/*
 * Keeps a start and an end coordinate pair and offers two commands for a directions page. One
 * command pops the current page off the navigation stack. The other builds a maps query URL from
 * the four coordinates and asks the platform to open it. The coordinates are set once, in the
 * constructor, and only the navigate command reads them.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace HelpDesk.Views
{
    public class GetDirectionsVM : ObservableObject
    {
        INavigation navigation;

        double destinationLat;
        double destinationLong;

        double sourceLat;
        double sourceLong;

        /// <summary>
        /// Stores the stack that BackCommand pops and the four degree values, then creates the
        /// commands after the fields they read are already set.
        /// </summary>
        public GetDirectionsVM(INavigation navigation, double sourceLatitude, double sourceLongitude, double destinationLatitude, double destinationLongitude)
        {
            this.navigation = navigation;

            this.sourceLat = sourceLatitude;
            this.sourceLong = sourceLongitude;
            this.destinationLat = destinationLatitude;
            this.destinationLong = destinationLongitude;


            BackCommand = new Command(BackClickAsync);
            NavigateCommand = new Command(NavigateClickAsync);
        }
        #region Command Properties
        public ICommand BackCommand { get; set; }
        public ICommand NavigateCommand { get; set; }
        #endregion
        #region Commands
        async void BackClickAsync()
        {
            // Pops whatever page is on top of the stack given at construction.
            await this.navigation.PopAsync();
        }
        async void NavigateClickAsync()
        {
            // InvariantCulture keeps "." as the decimal separator, so a comma locale (12,97) cannot
            // add commas to the query string and break the coordinate pairs.
            var url = new Uri("http://maps.google.com/maps?saddr=" + Convert.ToString(sourceLat, CultureInfo.InvariantCulture) + "," + Convert.ToString(sourceLong, CultureInfo.InvariantCulture) + "&daddr=" + Convert.ToString(destinationLat, CultureInfo.InvariantCulture) + "," + Convert.ToString(destinationLong, CultureInfo.InvariantCulture) + "&directionsmode=transit");

            // Both branches pass the same URL to Device.OpenUri, so the platform check does not
            // change what opens.
            if (Device.RuntimePlatform == "iOS")
            {
                Device.OpenUri(url);
            }
            else
            {
                Device.OpenUri(url);
            }
        }
        #endregion

    }
}
