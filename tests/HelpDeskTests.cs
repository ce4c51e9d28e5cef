/*
 * Drives the help-desk app through its Android activity against the local test servers, using
 * scripted taps, typing and permission answers on a Screen whose rendered text the tests search.
 * Start clears what an earlier test may have left: the device, the static DataModel fields and any
 * open popups. It then launches MainActivity and by default dismisses the optional-update prompt.
 * SignIn adds the credential login and the location permission, so most tests begin on the home
 * page. Effects on the server side, such as an ended token, are checked through
 * PinAuthService.UserOf.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using HelpDesk;
using HelpDesk.Droid;
using HelpDesk.Model;
using Rg.Plugins.Popup.Services;
using StandIn;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Tests
{
    /// <summary>HelpDesk started on its Android head against the stand-in servers.</summary>
    public class HelpDeskTests
    {
        /// <summary>A fresh device and app start, past the optional update.</summary>
        internal static Screen Start(bool pastUpdate = true)
        {
            Server.Start();
            Device.Wipe();
            // DataModel keeps its state in static fields that outlive a test, so each field is
            // cleared here; otherwise a token or location from an earlier test would carry over.
            DataModel.Token = DataModel.SessionId = DataModel.empContactResponse = null;
            DataModel.NearbyOfficeList = null;
            DataModel.TimeZoneMasterList = null;
            DataModel.CityMasterList = null;
            DataModel.timeZoneResponse = null;
            DataModel.HomePageDataModel = null;
            DataModel.Latitude = DataModel.Longitude = 0;
            DataModel.IsDialClicked = DataModel.IsBusyFetchingLocation = false;
            // Drops any popup still stacked from an earlier test before the activity starts.
            PopupNavigation.Instance.PopAllAsync();
            var screen = FormsAppCompatActivity.Start(new MainActivity());
            // With pastUpdate false the update prompt stays up, which the mandatory-update test
            // needs.
            if (pastUpdate)
                screen.Do("tap Not Now");
            return screen;
        }

        internal static Screen StartSignedIn() => SignIn(Start());

        /// <summary>Signed in with the seeded user's name and password, location allowed.</summary>
        internal static Screen SignIn(Screen screen)
        {
            screen.Do("tap Login with user name");
            screen.Do("type UserName ravi.kumar");
            screen.Do("type Password Welcome2");
            screen.Do("tap LOGIN");
            // Answers the location permission request that the sign-in raises.
            screen.Do("answer Allow");
            return screen;
        }

        static JsonNode Post(string path, JsonObject body)
        {
            using var client = new HttpClient();
            var answer = client.PostAsync(Servers.Url + path, new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json")).Result;
            return JsonNode.Parse(answer.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void PinSignInOpensTheHomePageWithThePlaceAndTheRegionsNumbers()
        {
            Server.Start();
            const string email = "ravi.kumar@example.com";
            Post("/PinAuthService/RegisterEmail", new JsonObject { ["Email"] = email });
            // The one-time code is read from the server and exchanged for a registration token.
            // That token authorises SetPin, so the PIN exists before the app starts.
            var registration = (string)Post("/PinAuthService/VerifyOtp", new JsonObject { ["Email"] = email, ["Otp"] = Server.CodeFor(email) })["Token"];
            Post("/PinAuthService/SetPin", new JsonObject { ["Email"] = email, ["RegistrationToken"] = registration, ["Pin"] = "4321" });

            var screen = Start();
            // Stored after the app starts but before SIGN IN is tapped, so the PIN page signs in
            // with this address.
            Xamarin.Essentials.Preferences.Set("PinAuthentication.Email", email);
            for (var i = 1; i <= 4; i++)
                screen.Do($"type Pin.Pin{i} {"4321"[i - 1]}");
            Assert.Contains("ACCESS_FINE_LOCATION", screen.Do("tap SIGN IN"));
            var shown = screen.Do("answer Allow");
            Assert.Contains("  Pune\n  [CHANGE]", shown);
            Assert.Contains("+91 20 4000 1000", shown);
            Assert.Contains("+1 800 555 0100", shown);
            Assert.Contains("(India Region)", shown);
            Assert.NotNull(DataModel.SessionId);
        }

        [Fact]
        public void AnotherPreferredRegionGivesItsNumbers()
        {
            var screen = StartSignedIn();
            screen.Do("tap more.png");
            var shown = screen.Do("tap Preferred Region");
            Assert.Contains("- India\n    (selected)\n    - Europe\n", shown);
            screen.Do("tap Europe");
            shown = screen.Do("tap SUBMIT");
            Assert.Contains("(Europe Region)", shown);
            Assert.Contains("+49 30 5000 2000", shown);
        }

        [Fact]
        public void LogoutAsksThenShowsTheLoginPageAndEndsTheToken()
        {
            var screen = StartSignedIn();
            var token = DataModel.Token;
            screen.Do("tap more.png");
            Assert.Contains("Are you sure to Logout the app?", screen.Do("tap Logout"));
            var shown = screen.Do("tap Yes");
            Assert.Contains("page: Login", shown);
            Assert.DoesNotContain("popup", shown);
            Assert.Null(PinAuthService.UserOf(token));
        }

        [Fact]
        public void AMandatoryUpdateOffersOnlyQuit()
        {
            Server.Start();
            var version = Servers.Current.AppVersions.Single(v => v.AppName == "FentavioITHelp");
            // Raising the minimum above the installed version makes the update mandatory. The
            // finally block restores "1.0.0" even when an assertion fails, so later tests see an
            // optional update again.
            version.MinimumVersion = "2.0.0";
            try
            {
                var screen = Start(pastUpdate: false);
                Assert.Contains("Mandatory Update", screen.Render());
                screen.Do("tap Update");
                // Refusing the prompt that Update raises and then cancelling still leaves the
                // mandatory dialog up; only Quit closes the app.
                screen.Do("answer Deny");
                Assert.Contains("Mandatory Update", screen.Do("tap Cancel"));
                screen.Do("tap Quit");
                Assert.True(screen.Closed);
            }
            finally
            {
                version.MinimumVersion = "1.0.0";
            }
        }

        [Fact]
        public void MoreThanAnHourInTheBackgroundEndsTheSession()
        {
            var screen = StartSignedIn();
            var token = DataModel.Token;
            screen.Do("sleep");
            // Moves the recorded background time back 61 minutes, just past the hour, so resuming
            // returns to the login page and ends the token.
            App.dateTime = DateTime.Now.AddMinutes(-61);
            Assert.Contains("page: Login", screen.Do("resume"));
            Assert.Null(PinAuthService.UserOf(token));
        }
    }
}
