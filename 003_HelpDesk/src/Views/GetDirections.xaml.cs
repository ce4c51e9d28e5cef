/*
 * Shows transit directions between two coordinate pairs by loading a Google Maps URL into a web
 * view. The constructor passes the coordinates to a view model, hides the navigation bar, turns on
 * the iOS safe area and stores the points before SetMap reads them.
 */
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace HelpDesk.Views
{
    public partial class GetDirections : ContentPage
    {
        double selectedLat = 0.0;
        double selectedLong = 0.0;

        double sourceLat = 0.0;
        double sourceLong = 0.0;
        public GetDirections(double sourceLatitude,double sourceLongitude,double destinationLat,double destinationLng)
        {
            InitializeComponent();
            BindingContext = new GetDirectionsVM(Navigation, sourceLatitude,sourceLongitude,destinationLat,destinationLng);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            On<iOS>().SetUseSafeArea(true);
            sourceLat = sourceLatitude;
            sourceLong = sourceLongitude;
            selectedLat = destinationLat;
            selectedLong = destinationLng;
            // SetMap reads the four fields, so it must run after they are assigned.
            SetMap();
        }


        public void SetMap()
        {
            // Invariant culture keeps the dot separator, so 12.5 becomes "12.5" rather than
            // "12,5", which would break the comma-separated pair.
            WebViewMap.Source = "http://maps.google.com/maps?saddr=" + System.Convert.ToString(sourceLat, CultureInfo.InvariantCulture) + "," + System.Convert.ToString(sourceLong, CultureInfo.InvariantCulture) + "&daddr=" + System.Convert.ToString(selectedLat, CultureInfo.InvariantCulture) + "," + System.Convert.ToString(selectedLong, CultureInfo.InvariantCulture) + "&directionsmode=transit";
            if (Device.RuntimePlatform == "iOS")
            {
                // On iOS only, the negative margins stretch the web view 50 units above and 200
                // below the page bounds.
                WebViewMap.Margin = new Thickness(0, -50, 0, -200);
            }

        }
    }
}
