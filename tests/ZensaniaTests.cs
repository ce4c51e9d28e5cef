/*
 * Runs the app catalogue through its Android activity against the catalogue server, using scripted
 * taps, typing and menu actions on a Screen. Tests check both the rendered text and the device
 * events recorded in Server.Output. Start wipes the device and resets the App's static flags to a
 * first-launch guest. A launch then shows the optional-update popup and, once that is dismissed,
 * the login prompt; StartAsGuest clears them in that order. StartSignedIn continues through the
 * side menu's credential login, and a few tests drive the REST client, the downloader or the JSON
 * model directly.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PinAuthentication.Models;
using Rg.Plugins.Popup.Services;
using StandIn;
using Xamarin.Forms.Platform.Android;
using Xunit;
using ZENSANIA;
using ZENSANIA.Droid;
using ZENSANIA.Droid.DependencyImpl;
using ZENSANIA.Model.ServiceModel;
using ZENSANIA.Service.WebService;

namespace Tests
{
    /// <summary>ZENSANIA started on its Android head against the catalogue server.</summary>
    public class ZensaniaTests
    {
        /// <summary>A fresh device and app start, as after installing the app.</summary>
        static Screen Start()
        {
            Server.Start();
            Device.Wipe();
            // These App flags are static and survive between tests, so each start restores the
            // first-launch state: a guest user, login and update popups due, and no remembered
            // update status.
            App.ISGuestUser = true;
            App.ISShowLoginPoPUp = true;
            App.ISShowUpdatePoPUp = true;
            App.appUpdateStatus.Clear();
            // Cleared so the login kind from an earlier test does not carry over.
            PinDataModel.IsGenericLogin = false;
            PopupNavigation.Instance.PopAllAsync();
            return FormsAppCompatActivity.Start(new MainActivity());
        }

        /// <summary>Past the optional update and the guest's login prompt.</summary>
        static Screen StartAsGuest()
        {
            var screen = Start();
            // The update popup comes first, and only after Not Now does the login prompt with SKIP
            // appear.
            screen.Do("tap Not Now");
            screen.Do("tap SKIP");
            return screen;
        }

        static Screen StartSignedIn(string user = "ravi.kumar", string password = "Welcome2")
        {
            var screen = StartAsGuest();
            screen.Do("menu");
            screen.Do("tap Login");
            screen.Do("tap Login with user name");
            screen.Do("type UserName " + user);
            screen.Do("type Password " + password);
            Assert.Contains("Available Apps", screen.Do("tap LOGIN"));
            return screen;
        }

        [Fact]
        public void GuestStartShowsTheCatalogueInSectionsAndTheOptionalUpdate()
        {
            var screen = Start();
            var shown = screen.Render();
            Assert.Contains("- Available Apps", shown);
            Assert.Contains("- <ithelp-logo.png>\n      Fentavio IT Help", shown);
            Assert.Contains("- <talentnews-logo.png>\n      Talent News", shown);
            Assert.Contains("Update Available", shown);

            // Dismissing the update reveals the login prompt, and skipping that leaves no popup at
            // all.
            Assert.Contains("[SKIP]", screen.Do("tap Not Now"));
            Assert.DoesNotContain("popup", screen.Do("tap SKIP"));
            Assert.Empty(screen.Errors);
        }

        [Fact]
        public void UpdateOpensTheStorePage()
        {
            Start().Do("tap Update");
            Assert.Contains("[device] open https://play.google.com/store/apps/details?id=com.fentavio.globalapps.zensania", Server.Output);
        }

        [Fact]
        public void SearchFindsByTitleAndAnEmptySearchShowsAllAgain()
        {
            var screen = StartAsGuest();
            // The search box filters by title: "ace" leaves a single result and the IT help entry
            // disappears.
            var shown = screen.Do("type Search by app name ace");
            Assert.Contains("Search results (1)", shown);
            Assert.Contains("- <ace-logo.png>\n      Fentavio ACE", shown);
            Assert.DoesNotContain("Fentavio IT Help", shown);

            Assert.Contains("No apps found for \"payroll\"", screen.Do("type Search by app name payroll"));
            // An empty search brings back the sectioned catalogue rather than an empty result
            // list.
            Assert.Contains("- Available Apps", screen.Do("type Search by app name "));
        }

        [Fact]
        public void OneClientAnswersEachCallItMakes()
        {
            Server.Start();
            ServiceConstants.IsZENSANIAService = true;
            var client = new RestApiClient { ApiUrlBase = ServiceConstants.ZENSANIA_BASE_URL };
            var request = new RequestInfo { Endpoint = "/ForceUpdateByAppName", HttpMethod = HttpMethod.POST, RequestBody = "{\"AppName\":\"ZENSANIA\",\"Device_OS\":\"Android\",\"CurrentVersion\":\"1.0.0\"}" };
            // The same client and request object are sent twice, and both replies must parse with
            // StatusCode 1, so one client serves repeated calls.
            for (var call = 0; call < 2; call++)
                Assert.Equal(1, client.GetServiceResponse<BaseResponse>(request).Result?.StatusCode);
        }

        [Fact]
        public void TwoDownloadsAtOnceEachReportTheirOwnApp()
        {
            var screen = StartAsGuest();
            var downloader = new AndroidDownloader();
            var reported = new List<int>();
            // Records the UserState when the file was saved and its negative when it was not. A
            // failed download therefore shows up as a negative id and breaks the comparison below.
            downloader.OnFileDownloaded += (sender, e) => reported.Add(e.FileSaved ? e.UserState : -e.UserState);
            // Both downloads start inside one main-loop run so they overlap, and UserState 1 and 2
            // keep their reports apart.
            MainLoop.Current.Run(() =>
            {
                _ = downloader.DownloadFile(Servers.Url + "/ZENSANIAService/files/com.fentavio.ace-3.0.1.apk", "", 1);
                _ = downloader.DownloadFile(Servers.Url + "/ZENSANIAService/files/com.fentavio.ithelp-2.1.0.apk", "", 2);
            });
            screen.Wait(5);
            // Sorted because the two downloads may finish in either order.
            Assert.Equal(new[] { 1, 2 }, reported.OrderBy(id => id));
        }

        [Fact]
        public void APhotosLogoIsReadAndWrittenAsJson()
        {
            // AppLogo is left out in both directions: after reading it stays null, and when
            // written it appears as null although it was set to logo.png.
            Assert.Null(JsonConvert.DeserializeObject<Photo>("{\"id\":\"7\",\"AppLogo\":\"logo.png\"}").AppLogo);
            Assert.Equal("{\"id\":\"7\",\"AppLogo\":null}", JsonConvert.SerializeObject(new Photo { id = "7", AppLogo = "logo.png" }));
        }

        [Fact]
        public void AUserNameSignInLeavesChangePinOutOfTheMenu()
        {
            var menu = StartSignedIn().Do("menu");
            Assert.Contains("| Logout", menu);
            // A user-name sign-in offers Logout in the menu but no Change PIN entry.
            Assert.DoesNotContain("Change PIN", menu);
        }

        [Fact]
        public void MenuOffersLoginAndMyAppsAndBackAsksToExit()
        {
            var screen = StartAsGuest();
            var menu = screen.Do("menu");
            Assert.Contains("| Login", menu);
            Assert.Contains("| My Apps", menu);
            // The second menu action closes the menu again before back is pressed.
            screen.Do("menu");

            Assert.Contains("Are you sure you want to exit?", screen.Do("back"));
            screen.Do("answer Yes");
            Assert.True(screen.Closed);
            Assert.Contains("[device] app closed", Server.Output);
        }

        [Fact]
        public void InstallDownloadsThePackageReportsItAndTheAppOpens()
        {
            var screen = StartAsGuest();
            var shown = screen.Do("tap Expense Claims");
            // The shown download count starts at 655, and completing the install below raises it
            // by one to 656.
            Assert.Contains("655 downloads", shown);
            Assert.Contains("[Install]", shown);
            Assert.Contains("Before you install", screen.Do("tap Install"));
            Assert.Contains("[Installed]", screen.Do("tap CONTINUE"));
            Assert.Contains("656 downloads", screen.Render());

            // Installation follows the download, so the test waits before checking the installer's
            // record and the Open button.
            screen.Wait(4);
            Assert.Contains("[device] package installer: installed com.fentavio.expenses 2.3.0", Server.Output);
            Assert.Contains("[Open]", screen.Render());
            screen.Do("tap Open");
            Assert.Contains("[device] started com.fentavio.expenses", Server.Output);
            // Back from the detail page lands on the catalogue, which now has an Installed Apps
            // section.
            Assert.Contains("- Installed Apps", screen.Do("back"));
        }

        [Fact]
        public void MyAppsUpdatesAnAppAndMovesItToRecentlyUpdated()
        {
            // This seeded user has two apps with updates pending. Updating one moves it to
            // Recently Updated, leaving counts of 1 and 1.
            var screen = StartSignedIn("anna.meier", "Welcome1");
            screen.Do("menu");
            Assert.Contains("Updates Pending (2)", screen.Do("tap My Apps"));
            screen.Do("tap Update");
            screen.Wait(5);
            Assert.Contains("[device] package installer: installed com.fentavio.ace 3.0.1", Server.Output);
            var shown = screen.Render();
            Assert.Contains("Updates Pending (1)", shown);
            Assert.Contains("Recently Updated (1)", shown);
            Assert.Contains("- Installed Apps\n      - <ace-logo.png>", screen.Do("back"));
        }

        [Fact]
        public void AGuestMustLogInForAnAppThatIsNotPublic()
        {
            var screen = StartAsGuest();
            screen.Do("tap Job Feed");
            // A guest who taps Install on a non-public app gets the login popup instead of a
            // download, and its LOGIN button opens the sign-in page.
            Assert.Contains("popup LoginAlertPopup", screen.Do("tap Install"));
            Assert.Contains("page: Sign in", screen.Do("tap LOGIN"));
        }

        [Fact]
        public void AnAppOnAStoreOpensItsStorePage()
        {
            var screen = StartAsGuest();
            // An app listed on a store opens a popup, and its OK button opens the store page
            // instead of downloading.
            Assert.Contains("popup UpdateAppPopupPage", screen.Do("tap Room Booking"));
            screen.Do("tap OK");
            Assert.Contains("[device] open https://play.google.com/store/apps/details?id=com.example.rooms", Server.Output);
        }

        [Fact]
        public void AScreenshotOpensThePreview()
        {
            var screen = StartAsGuest();
            screen.Do("tap Fentavio ACE");
            var shown = screen.Do("tap image1");
            Assert.Contains("page: Screenshots", shown);
            Assert.Contains("ace-3.png", shown);
            Assert.Contains("page: AppLandingDetailPage", screen.Do("tap back.png"));
        }

        [Fact]
        public void ASignedInUserRatesEditsAndDeletesAReview()
        {
            var screen = StartSignedIn();
            screen.Do("tap Talent News");
            Assert.Contains("No ratings yet", screen.Render());
            screen.Do("tap Rate this app");
            // Submitting with no stars picked is refused with a message, which OK dismisses.
            Assert.Contains("Please select a rating", screen.Do("tap SUBMIT"));
            screen.Do("tap OK");
            screen.Do("tap Star4");
            screen.Do("type Review Clear and short.");
            var shown = screen.Do("tap SUBMIT");
            // One 4-star review gives "4 of 5" from 1 review. After the edit to 2 stars the
            // summary becomes "2 of 5", with the count still at 1.
            Assert.Contains("4 of 5  (1 reviews)", shown);
            Assert.Contains("Clear and short.", shown);

            screen.Do("tap Read all reviews");
            screen.Do("tap Edit");
            screen.Do("tap Star2");
            screen.Do("type Review Shorter now.");
            shown = screen.Do("tap SUBMIT");
            Assert.Contains("page: Reviews", shown);
            Assert.Contains("2 stars", shown);
            Assert.Contains("Shorter now.", shown);
            screen.Do("back");
            Assert.Contains("2 of 5  (1 reviews)", screen.Render());

            screen.Do("tap Read all reviews");
            Assert.Contains("Do you want to delete your review?", screen.Do("tap Delete"));
            // Confirming the delete removes the review text, and back shows the app with no
            // ratings again.
            Assert.DoesNotContain("Clear and short.", screen.Do("tap Yes"));
            Assert.Contains("No ratings yet", screen.Do("back"));
        }
    }
}
