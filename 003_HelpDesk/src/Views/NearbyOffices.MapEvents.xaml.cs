/*
 * Runs a Google Maps page where camera moves rebind and toggle the office list, and map taps
 * report offices near the tapped point. A tap takes the visible region's radius in kilometres as a
 * search distance, filters the shared LocationsVM.AllCustomPins by it, and shows each match in
 * turn.
 */
using HelpDesk.Classes;
using HelpDesk.DataBase;
using HelpDesk.GoogleApi;
using HelpDesk.Models;
using HelpDesk.Services;
using Plugin.Connectivity;
using System;
using Xamarin.Essentials;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Map = Xamarin.Forms.GoogleMaps.Map;
using Position = Xamarin.Forms.GoogleMaps.Position;

namespace HelpDesk.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NearbyOffices : ContentPage
    {
        public NearbyOffices()
        {
            InitializeComponent();

            map.CameraChanged += Map_CameraChanged;

            map.MapClicked += Map_MapClickedAsync;

            // Starts hidden so that the first camera change, through the toggle in ShowOffices,
            // makes the list visible.
            OfficesList.Opacity = 0;
        }
        
        private void Map_CameraChanged(object sender, CameraChangedEventArgs e)
        {
            OfficesList.ItemsSource = LocationsVM.TheOffice;
            ShowOffices();
        }

        private async void Map_MapClickedAsync(object sender, MapClickedEventArgs e)
        {
            MapSpan visibleRegion = map.VisibleRegion;
            
            // The search radius follows the zoom level, so zooming out widens the set of matching
            // offices.
            List<HelpDeskCS> HelpDesk = GetHelpDeskOffice(e.Point, visibleRegion.Radius.Kilometers);

            foreach (HelpDeskCS objHelpDeskCS in HelpDesk)
            {
                // Each alert is awaited, so the user must dismiss one before the next office
                // appears.
                await DisplayAlert("Help Desk: ", objHelpDeskCS.Title, "OK");
            }
        }
        private List<HelpDeskCS> GetHelpDeskOffice(Position Point, double Radius)
        {
            List<HelpDeskCS> HelpDesk = new List<HelpDeskCS>();
            try
            {
                Location CurrentLocation;
                for (int i = 0; i < LocationsVM.AllCustomPins.Count; i++)
                {
                    CurrentLocation = new Location(LocationsVM.AllCustomPins[i].Position.Latitude, LocationsVM.AllCustomPins[i].Position.Longitude);
                    // Pins at exactly the radius count as matches.
                    if (Point.DistanceTo(CurrentLocation, "km") <= Radius)
                    {
                        HelpDeskCS objNew = new HelpDeskCS();
                        objNew.Title = LocationsVM.AllCustomPins[i].Label;
                        objNew.Address = LocationsVM.AllCustomPins[i].Address;
                        objNew.Longtitude = LocationsVM.AllCustomPins[i].Position.Longitude;
                        objNew.Latitude = LocationsVM.AllCustomPins[i].Position.Latitude;
                        HelpDesk.Add(objNew);
                    }
                }

                return HelpDesk;
            }
            catch (Exception ex)
            {
                // Pins matched before the exception stay in the returned list.
                return HelpDesk;
            }
        }
        private void ShowOffices()
        {
            // Flips between 0 and 500 on every call, so camera changes alternate the list between
            // hidden and shown: 0 becomes 500, then back to 0.
            if (OfficesList.Opacity <= 0)
            {
                OfficesList.Opacity = 500;
            }
            else
                OfficesList.Opacity = 0;
        }

        private async Task<bool> GoBackAsync()
        {
            await Navigation.PopAsync(true);
    
            return true;
        }
    }
}
