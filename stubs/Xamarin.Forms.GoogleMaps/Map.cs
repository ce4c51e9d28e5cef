// Stand-in for Xamarin.Forms.GoogleMaps, which is not served here (and has no map renderer on this
// machine): the map as data, its pins and the region it shows. The screen lists a map's pins.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        const double MetersPerMile = 1609.344;

        Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }
        public double Kilometers => Meters / 1000;

        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
    }

    public sealed class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        /// <summary>A square span around the center, the radius given (one degree of latitude is about 111 km).</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var degrees = 2 * radius.Kilometers / 111.0;
            return new MapSpan(center, degrees, degrees);
        }

        /// <summary>Zoomed by the factor: above 1 shows less, below 1 more.</summary>
        public MapSpan WithZoom(double zoomFactor) =>
            new MapSpan(Center, Math.Min(180, LatitudeDegrees / zoomFactor), Math.Min(360, LongitudeDegrees / zoomFactor));
    }

    public class Pin
    {
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
    }

    public class Map : View
    {
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        /// <summary>The region shown, once the map has been moved.</summary>
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            VisibleRegion = mapSpan;
        }
    }
}
