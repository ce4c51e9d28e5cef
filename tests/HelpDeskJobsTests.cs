/*
 * Drives the HelpDesk app through text commands on a Screen that HelpDeskTests starts. Do runs a
 * tap, type, wait or device toggle and returns the rendered page. Device actions such as dialling,
 * opening a link or opening settings are collected in Server.Output. Callback requests that reach
 * the service are collected in HelpDeskService.Callbacks. The tests cover city and time zone
 * search, nearby offices, calls and directions, a one-button alert, and callback validation, zone
 * conversion, session expiry and offline handling.
 */
using System;
using System.Globalization;
using HelpDesk.Model;
using HelpDesk.Views;
using Rg.Plugins.Popup.Extensions;
using StandIn;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Tests
{
    /// <summary>HelpDesk's jobs from its home page, through MainActivity.</summary>
    public class HelpDeskJobsTests
    {
        /// <summary>
        /// Asserting that the callback page opened keeps a failed navigation from surfacing later
        /// as a misleading form failure.
        /// </summary>
        static Screen OpenCallback()
        {
            var screen = HelpDeskTests.StartSignedIn();
            Assert.Contains("page: RequestCallback", screen.Do("tap Request a callback"));
            return screen;
        }

        [Fact]
        public void SearchCityFiltersAndTheChosenCitysOfficesAreTheNearbyOnes()
        {
            var screen = HelpDeskTests.StartSignedIn();
            Assert.Contains("- Bengaluru\n    - Berlin\n    - Pune", screen.Do("tap CHANGE"));
            // Typing "b" keeps Bengaluru and Berlin in the list and drops Pune.
            Assert.DoesNotContain("Pune", screen.Do("type searchBar b"));
            Assert.Contains("No Cities Found.", screen.Do("type searchBar x"));
            // Typing with no text clears the filter, so every city is back in the list before
            // Berlin is tapped.
            screen.Do("type searchBar");
            Assert.Contains("  Berlin\n  [CHANGE]", screen.Do("tap Berlin"));
            // Once a city is chosen, the nearby offices come from that city and no longer from the
            // position.
            Assert.Contains("(map: Spree Haus)", screen.Do("tap Nearby offices"));
        }

        [Fact]
        public void NearbyOfficesOfThePositionCallAndNavigate()
        {
            var screen = HelpDeskTests.StartSignedIn();
            // With no city chosen, the offices shown are the two at the device's position.
            var shown = screen.Do("tap Nearby offices");
            Assert.Contains("(map: Fentavio Tower; Hinjewadi Campus)", shown);
            Assert.Contains("    12 Senapati Bapat Road\n    Shivajinagar", shown);
            screen.Do("tap Call office");
            Assert.Contains("[device] dial +912040002000", Server.Output);
            screen.Do("tap Navigate");
            // The link joins each coordinate pair with a comma and asks for transit directions.
            Assert.Contains("[device] open http://maps.google.com/maps?saddr=18.5204,73.8567&daddr=18.5308,73.829&directionsmode=transit", Server.Output);
        }

        [Fact]
        public void DirectionsKeepTheirDecimalPointsOnACommaLocale()
        {
            var screen = HelpDeskTests.StartSignedIn();
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // de-DE writes decimals with a comma, so culture-sensitive formatting would put a
                // comma inside each coordinate and break the pairs.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // The page is pushed through MainLoop.Current.Run so that navigation runs on the
                // app's loop.
                MainLoop.Current.Run(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new GetDirections(18.5204, 73.8567, 52.52, 13.405)));
                screen.Do("tap Navigate");
            }
            finally
            {
                // Restoring the culture in finally keeps a failing tap from changing the culture
                // for later tests.
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Contains("[device] open http://maps.google.com/maps?saddr=18.5204,73.8567&daddr=52.52,13.405&directionsmode=transit", Server.Output);
        }

        [Fact]
        public void AOneButtonAlertShowsItsOneButton()
        {
            var screen = HelpDeskTests.StartSignedIn();
            MainLoop.Current.Run(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PushPopupAsync(new CustomAlertPage(1, "IT Help", "Saved", "OK")));
            var shown = screen.Render();
            Assert.Contains("| [OK]", shown);
            // Exactly one rendered line holds [OK], so a one-button alert shows no second button,
            // and Screen.Errors stays empty.
            Assert.Single(shown.Split('\n'), line => line.Contains("[OK]"));
            Assert.Empty(screen.Errors);
        }

        [Fact]
        public void WithNoCityAndNoPositionNearbyOfficesAsksForACity()
        {
            var screen = HelpDeskTests.Start();
            // GPS is off before sign-in, so sign-in finds no position and opens the location
            // settings.
            screen.Do("gps off");
            HelpDeskTests.SignIn(screen);
            Assert.Contains("[device] settings: location", Server.Output);
            screen.Do("gps on");
            // With GPS back on but no position and no city chosen, Nearby offices asks for a city
            // instead of showing a map.
            Assert.Contains("Please Select a City!", screen.Do("tap Nearby offices"));
        }

        [Fact]
        public void TheHomePageCallsTheHelpDeskAndTheInternationalNumber()
        {
            var screen = HelpDeskTests.StartSignedIn();
            screen.Do("tap Call help desk");
            Assert.Contains("[device] dial +912040001000", Server.Output);
            screen.Do("tap Call international number");
            Assert.Contains("[device] dial +18005550100", Server.Output);
        }

        [Fact]
        public void ACallbackRequestIsSentAndThePageCloses()
        {
            var screen = OpenCallback();
            var shown = screen.Render();
            Assert.Contains("(GMT+05:30) Asia/Kolkata", shown);
            Assert.Contains("entry: +91 98220 12345", shown);
            // The form's own date and time, in its default zone, which is already IST.
            var vm = (RequestCallbackVM)screen.CurrentPage.BindingContext;
            // The chosen moment is the picked date plus the picked time of day, and the form's
            // default zone is already IST.
            var chosen = vm.SelectedDate.Add(vm.SelectedTime);
            screen.Do("type Enter your incident details here Printer offline");
            Assert.Contains("Your request is sent", screen.Do("tap Submit"));
            Assert.Contains("page: IT Help", screen.Do("tap OK"));
            // ISTDate is compared in the sortable "s" format, for example 2024-05-01T00:00:00, and
            // ISTTime as HH:mm.
            Assert.Contains(HelpDeskService.Callbacks, c => c.GetProperty("IssueDetails").GetString() == "Printer offline" && c.GetProperty("RegionName").GetString() == "India"
                && c.GetProperty("ISTDate").GetString() == chosen.Date.ToString("s") && c.GetProperty("ISTTime").GetString() == chosen.ToString("HH:mm"));
            Assert.True(DataModel.IsSSLRequired);
        }

        [Fact]
        public void TheCallbackTimeIsTakenInTheChosenZoneAndSentOnce()
        {
            var screen = OpenCallback();
            screen.Do("tap (GMT+05:30) Asia/Kolkata");
            screen.Do("tap Singapore");
            // Choosing tomorrow keeps the 16:30 request clear of the 30-minute rule.
            screen.Do("type datePicker " + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"));
            screen.Do("type timePicker 16:30");
            screen.Do("type Enter your incident details here Zone check");
            var submit = ((RequestCallbackVM)screen.CurrentPage.BindingContext).SubmitCommand;
            // Executing the command twice in one loop turn, together with Assert.Single below,
            // shows that only one request is sent.
            MainLoop.Current.Run(() => { submit.Execute(null); submit.Execute(null); });
            Assert.Contains("Your request is sent", screen.Do("wait 1"));
            var sent = Assert.Single(HelpDeskService.Callbacks, c => c.GetProperty("IssueDetails").GetString() == "Zone check");
            // 16:30 in Singapore (UTC+8) is 08:30 UTC, which is 14:00 in IST (UTC+5:30).
            Assert.Equal("14:00", sent.GetProperty("ISTTime").GetString());
        }

        [Fact]
        public void ACallbackTooSoonOrWithoutItsProblemIsRefused()
        {
            var screen = OpenCallback();
            // Submitting with empty details fails the all-fields check before any time check runs.
            Assert.Contains("Please enter details in all fields", screen.Do("tap Submit"));
            screen.Do("tap OK");
            screen.Do("type Enter your incident details here Printer offline");
            // 00:00 on today's default date has already passed, so it always falls inside the
            // 30-minute window.
            screen.Do("type timePicker 00:00");
            Assert.Contains("Please select Time more than 30 mins from current time", screen.Do("tap Submit"));
        }

        [Fact]
        public void ARefusedCallbackRequestShowsWhy()
        {
            var screen = OpenCallback();
            // Ending the token's session makes the server refuse the request, and the page shows
            // the server's message.
            PinAuthService.End(DataModel.Token);
            screen.Do("type Enter your incident details here Printer offline");
            var shown = screen.Do("tap Submit");
            Assert.Contains("Your request failed", shown);
            Assert.Contains("Your session has expired. Please log in again", shown);
        }

        [Fact]
        public void TimeZonesFilterAndTheChosenOneIsTheCallbacks()
        {
            var screen = OpenCallback();
            screen.Do("tap (GMT+05:30) Asia/Kolkata");
            // "un" matches United Kingdom and United States but not Germany.
            var shown = screen.Do("type searchBar un");
            Assert.Contains("- United Kingdom", shown);
            Assert.Contains("- United States (Eastern)", shown);
            Assert.DoesNotContain("Germany", shown);
            Assert.Contains("No TimeZones Found.", screen.Do("type searchBar zz"));
            screen.Do("type searchBar");
            // Tapping a country returns to the form, which is labelled with that country's zone.
            Assert.Contains("(GMT+01:00) Europe/Berlin", screen.Do("tap Germany"));
        }

        [Fact]
        public void OfflineTheCallbackAsksForTheConnection()
        {
            var screen = OpenCallback();
            screen.Do("type Enter your incident details here Printer offline");
            try
            {
                screen.Do("network off");
                Assert.Contains("Please check your internet connection", screen.Do("tap Submit"));
            }
            finally
            {
                // Turning the network back on in finally keeps a failure here from leaving later
                // tests offline.
                screen.Do("network on");
            }
        }
    }
}
