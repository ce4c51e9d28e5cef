using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIn
{
    /// <summary>
    /// Stand-in for the help-desk service HelpDesk calls (/HelpDeskService), its session service
    /// (/SessionService) and the web time-zone API (/maps/api/timezone/json). Requests carry the
    /// SessionID and the Token in their body; only tokens the sign-in service issued and that are
    /// not signed out are taken, and each answer gives the token back. Offices, regions, time
    /// zones and the users' phone numbers come from data.json.
    /// </summary>
    public static class HelpDeskService
    {
        static readonly object gate = new object();
        static readonly List<JsonElement> callbacks = new List<JsonElement>();
        static int sessions;

        /// <summary>The callback requests received, as sent.</summary>
        public static IReadOnlyList<JsonElement> Callbacks
        {
            get
            {
                lock (gate)
                    return callbacks.ToList();
            }
        }

        public static void Map(WebApplication app, Data data)
        {
            var group = app.MapGroup("/HelpDeskService");

            group.MapPost("/SignOut", (JsonElement body) =>
            {
                // The token's ASCII bytes, as a Base64 string.
                var token = Encoding.ASCII.GetString(Convert.FromBase64String(body.GetString() ?? ""));
                var live = PinAuthService.UserOf(token) != null;
                PinAuthService.End(token);
                return Results.Json(new JsonObject { ["ErrorID"] = live ? 1 : 0, ["Message"] = live ? "Signed out" : "Unknown token" });
            });

            group.MapPost("/GetTimeZones", (JsonElement body) => Answer(body, () =>
                new JsonArray(data.TimeZones.Select(z => (JsonNode)new JsonObject { ["TimeZoneName"] = z.TimeZoneName, ["TimeZone"] = z.TimeZone }).ToArray())));

            group.MapPost("/GetRegions", (JsonElement body) => Answer(body, () =>
                new JsonArray(data.Regions.Select(r => (JsonNode)JsonSerializer.SerializeToNode(r)).ToArray())));

            group.MapPost("/GetAllOfficeAddress", (JsonElement body) => Answer(body, () => Offices(data.Offices)));

            group.MapPost("/GetOfficeAddress", (JsonElement body) => Answer(body, () => Offices(OfficesFor(data, body))));

            group.MapPost("/GetSupportContact", (JsonElement body) => Answer(body, () => OfficesFor(data, body).FirstOrDefault()?.HelpDeskPhoneNo));

            group.MapPost("/GetEmployeeContact", (JsonElement body) => Answer(body, () => PinAuthService.UserOf(Field(body, "Token")).Phone));

            group.MapPost("/SubmitScheduledCallback", (JsonElement body) =>
            {
                var token = Field(body, "Token");
                var user = PinAuthService.UserOf(token);
                if (user == null)
                    return Results.Json(new JsonObject { ["ErrorID"] = 2, ["Token"] = token, ["Message"] = "Your session has expired. Please log in again" });
                var missing = new[] { "IssueDetails", "ContactNo", "TimeZone", "ScheduledDate", "ScheduledTime" }.FirstOrDefault(f => string.IsNullOrWhiteSpace(Field(body, f)));
                if (missing != null)
                    return Results.Json(new JsonObject { ["ErrorID"] = 3, ["Token"] = token, ["Message"] = missing + " is missing" });
                lock (gate)
                    callbacks.Add(body.Clone());
                Console.WriteLine($"[HelpDeskService] callback request from {user.Email}: call {Field(body, "ContactNo")} on {Field(body, "ScheduledDate")} at {Field(body, "ScheduledTime")} {Field(body, "TimeZone")} (IST {Field(body, "ISTDate")} {Field(body, "ISTTime")}, region {Field(body, "RegionName")}): {Field(body, "IssueDetails")}");
                return Results.Json(new JsonObject { ["ErrorID"] = 1, ["Token"] = token, ["Message"] = "Request received" });
            });

            app.MapPost("/SessionService/GenerateSession", (JsonElement body) =>
            {
                var token = body.ValueKind == JsonValueKind.String ? body.GetString() : null;
                if (PinAuthService.UserOf(token) == null)
                    return Results.Unauthorized();
                return Results.Json(new JsonObject { ["SessionID"] = Interlocked.Increment(ref sessions).ToString(), ["Token"] = token });
            });

            // The zone of the nearest place in the stand-in's zone table; any key is taken.
            app.MapGet("/maps/api/timezone/json", (string location) =>
            {
                var parts = (location ?? "").Split(',');
                if (parts.Length != 2 || !double.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lat)
                    || !double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lng))
                    return Results.Json(new JsonObject { ["status"] = "INVALID_REQUEST" });
                // Unlike the public time-zone API, no timestamp is needed or read, dstOffset is
                // always 0 rather than the daylight-saving offset at that moment, no timeZoneName
                // is returned, and the zone is the one of the table's nearest listed place rather
                // than the zone whose boundary holds the point, so a position near a border can
                // get the neighbouring zone.
                var zone = data.ZoneTable.OrderBy(z => Distance(lat, lng, z.Latitude, z.Longitude)).First();
                return Results.Json(new JsonObject { ["dstOffset"] = 0, ["rawOffset"] = zone.RawOffset, ["status"] = "OK", ["timeZoneId"] = zone.TimeZoneId });
            });
        }

        /// <summary>{Tuple, Token} for a live token; 401 otherwise.</summary>
        static IResult Answer(JsonElement body, Func<JsonNode> tuple)
        {
            var token = Field(body, "Token");
            if (PinAuthService.UserOf(token) == null)
                return Results.Unauthorized();
            return Results.Json(new JsonObject { ["Tuple"] = tuple(), ["Token"] = token });
        }

        /// <summary>The offices of the request's city; with no city, those of the city nearest to its position.</summary>
        static IEnumerable<Office> OfficesFor(Data data, JsonElement body)
        {
            var city = Field(body, "City");
            if (!string.IsNullOrWhiteSpace(city))
                return data.Offices.Where(o => string.Equals(o.City, city.Trim(), StringComparison.OrdinalIgnoreCase));
            double lat = Number(body, "Latitude"), lng = Number(body, "Longitude");
            var nearest = data.Offices.OrderBy(o => Distance(lat, lng, o.Latitude, o.Longitude)).FirstOrDefault();
            return nearest == null ? Enumerable.Empty<Office>() : data.Offices.Where(o => o.City == nearest.City).OrderBy(o => Distance(lat, lng, o.Latitude, o.Longitude));
        }

        static JsonArray Offices(IEnumerable<Office> offices) =>
            new JsonArray(offices.Select(o => JsonSerializer.SerializeToNode(o)).ToArray());

        /// <summary>Great-circle distance in km.</summary>
        static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            double Rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lng2 - lng1) / 2), 2);
            return 6371 * 2 * Math.Asin(Math.Sqrt(a));
        }

        static string Field(JsonElement e, string name) =>
            e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        static double Number(JsonElement e, string name) =>
            e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetDouble() : 0;
    }

    public sealed class Office
    {
        public string BuildingName { get; set; }
        public string BuildingAddress { get; set; }
        public string Area { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string PinCode { get; set; }
        public string PhoneNo { get; set; }
        public string HelpDeskPhoneNo { get; set; }
        public string Region { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public sealed class Region
    {
        public string RegionName { get; set; }
        public string GlobalHelpdeskno { get; set; }
        public string HelpDeskNo { get; set; }
    }

    public sealed class CountryTimeZone
    {
        public string TimeZoneName { get; set; }
        public string TimeZone { get; set; }
    }

    /// <summary>A place of the time-zone API's zone table.</summary>
    public sealed class Zone
    {
        public string TimeZoneId { get; set; }
        public int RawOffset { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
