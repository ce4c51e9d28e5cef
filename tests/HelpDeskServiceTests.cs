/*
 * Exercises the help-desk web service directly over HTTP, without the app. Each test first logs in
 * through the PIN auth service to get a token. It then posts JSON requests carrying that token and
 * checks the replies, the status codes and the state the server keeps. Every call blocks until its
 * reply arrives, so the steps of a test run strictly in order.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The rules of the help-desk service stand-in that HelpDesk's jobs rest on.</summary>
    public class HelpDeskServiceTests
    {
        /// <summary>
        /// One client serves every test, and the relative paths given to Post resolve against
        /// Servers.Url.
        /// </summary>
        static readonly HttpClient client = new HttpClient { BaseAddress = new System.Uri(Servers.Url) };

        /// <summary>
        /// Blocks on the send and returns the response without checking its status, so tests can
        /// assert on refusals such as Unauthorized.
        /// </summary>
        static HttpResponseMessage Post(string path, JsonNode body) =>
            client.PostAsync(path, new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json")).Result;

        static JsonNode Answer(string path, JsonNode body) => JsonNode.Parse(Post(path, body).Content.ReadAsStringAsync().Result);

        /// <summary>
        /// Starts the servers before any request, then logs in with the seeded user's credentials
        /// and returns the Token field of the reply.
        /// </summary>
        static string SignIn()
        {
            Server.Start();
            return (string)Answer("/PinAuthService/Login", new JsonObject { ["UserName"] = "ravi.kumar", ["Password"] = "Welcome2" })["Token"];
        }

        [Fact]
        public void OfficesByCityAndByPosition()
        {
            var token = SignIn();
            var byCity = Answer("/HelpDeskService/GetOfficeAddress", new JsonObject { ["City"] = "pune", ["Token"] = token, ["SessionID"] = "1" });
            Assert.Equal(new[] { "Fentavio Tower", "Hinjewadi Campus" }, byCity["Tuple"].AsArray().Select(o => (string)o["BuildingName"]));
            Assert.Equal(token, (string)byCity["Token"]);

            // Coordinates are sent instead of a city, and Single fails unless exactly one office
            // comes back.
            var near = Answer("/HelpDeskService/GetOfficeAddress", new JsonObject { ["Latitude"] = 52.5, ["Longitude"] = 13.4, ["Token"] = token });
            Assert.Equal("Berlin", (string)near["Tuple"].AsArray().Single()["City"]);
        }

        [Fact]
        public void ATokenThatIsSignedOutIsRefused()
        {
            var token = SignIn();
            var access = new JsonObject { ["SessionID"] = "1", ["Token"] = token };
            Assert.Equal(HttpStatusCode.OK, Post("/HelpDeskService/GetTimeZones", access.DeepClone()).StatusCode);
            // Sign-out takes the token Base64-encoded inside a bare JSON string, while
            // GenerateSession below takes it raw. The sign-out reply is not checked; only its
            // effect on later calls is.
            Post("/HelpDeskService/SignOut", JsonValue.Create(System.Convert.ToBase64String(Encoding.ASCII.GetBytes(token))));
            Assert.Equal(HttpStatusCode.Unauthorized, Post("/HelpDeskService/GetTimeZones", access.DeepClone()).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, Post("/SessionService/GenerateSession", JsonValue.Create(token)).StatusCode);
        }

        [Fact]
        public void ACallbackIsStoredAndOneWithoutItsFieldsRefused()
        {
            var token = SignIn();
            var request = new JsonObject
            {
                ["IssueDetails"] = "Laptop does not boot", ["ContactNo"] = "+91 98220 12345", ["TimeZone"] = "(GMT+05:30) Asia/Kolkata",
                ["ScheduledDate"] = "2026-12-15T00:00:00", ["ScheduledTime"] = "10:30", ["Token"] = token, ["SessionID"] = "1",
            };
            // Without the issue, time zone and schedule fields the request gets ErrorID 3, while
            // the complete request below gets 1 and is stored.
            var refused = Answer("/HelpDeskService/SubmitScheduledCallback", new JsonObject { ["ContactNo"] = "+91 98220 12345", ["Token"] = token });
            Assert.Equal(3, (int)refused["ErrorID"]);
            Assert.Equal(1, (int)Answer("/HelpDeskService/SubmitScheduledCallback", request)["ErrorID"]);
            Assert.Contains(HelpDeskService.Callbacks, c => c.GetProperty("IssueDetails").GetString() == "Laptop does not boot");
            // The server's output records the callback against the signed-in user's e-mail
            // address.
            Assert.Contains("callback request from ravi.kumar@example.com", Server.Output);
        }
    }
}
