using HelpDesk.Controls;
using HelpDesk.EventArgs;
using HelpDesk.Models;
using HelpDesk.Services.Interfaces;
using HelpDesk.Services.Telemetry;
using HelpDesk.Utils;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Command = Xamarin.Forms.Command;
using Location = Plugin.Geolocator.Abstractions.Location;

namespace HelpDesk.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NearbyOffices:ContentPage {
		public NearbyOffices () {
			// Named elements such as map and OfficesList stay null until this call builds the XAML
			// tree, so touch them only afterwards.
			InitializeComponent ();
		}
	}
}
