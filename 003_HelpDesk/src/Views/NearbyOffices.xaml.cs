/*
 * Shows nearby offices as a tappable list and as map pins. The page passes itself to its view
 * model so the model can later call SetMap with office addresses.
 */
using HelpDesk.Model.ServiceModel;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace HelpDesk.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NearbyOffices : ContentPage
    {
        public NearbyOffices()
        {
            try
            {
                InitializeComponent();
                // The view model gets this page's navigation and the page itself.
                BindingContext = new NearbyOfficesVM(this.Navigation,this);
                NavigationPage.SetHasNavigationBar(this, false);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Clearing the selection after each tap removes the highlight, so the same row can be
        /// tapped again.
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        public void SetMap(List<OfficeAddress> offList)
        {
            // A null or empty list adds no pins and leaves the map where it is.
            if (offList != null)
            {
                foreach (var off in offList)
                {
                    map.Pins.Add(new Pin()
                    {
                        Position = new Position(off.Latitude, off.Longitude),
                        Label = off.BuildingName
                    });
                    // Runs once per office, but always centres on the map's first pin, with a
                    // one-mile radius.
                    map.MoveToRegion(MapSpan.FromCenterAndRadius(map.Pins[0].Position, Distance.FromMiles(1.0)).WithZoom(1), true);
                }
            }
        }
    }
}
