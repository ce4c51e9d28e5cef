/*
 * Serves the catalogue endpoints as minimal-API routes on the given group, answering from the Data
 * object handed to Map and changing its comments and download counts in place. Map must run once
 * before any request: it seeds the install table from data.Installs and adds a filter that answers
 * 401 to every call without the expected Basic header, except the file downloads and
 * ForceUpdateByAppName. The session numbers, the install table and the comment list are read and
 * changed under one shared lock. Request fields are read through Str and Int, which turn a missing
 * or unparsable value into null or 0.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIn
{
    /// <summary>
    /// Stand-in for the app catalogue service that ZENSANIA calls (and HelpDesk's update check),
    /// under /ZENSANIAService. Requests and answers have the shapes the apps build and parse; the
    /// work is done on the in-memory catalogue: pages of apps, search, details, ratings and
    /// comments, installs and download counts, version checks and the package files.
    /// </summary>
    public static class Catalogue
    {
        const int PageSize = 10;
        const string NoResults = "No Results Found";

        static readonly object gate = new object();
        static readonly Dictionary<string, int> sessions = new Dictionary<string, int>();
        static readonly Dictionary<(int User, int App), string> installs = new Dictionary<(int, int), string>();

        public static void Map(RouteGroupBuilder group, Data data)
        {
            lock (gate)
                foreach (var install in data.Installs)
                    installs[(install.UserId, install.AppId)] = install.Version;
            // Every call but the package files carries the service's Basic credentials.
            var expected = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(data.ServiceUser + ":" + data.ServicePassword));
            group.AddEndpointFilter(async (context, next) =>
            {
                var http = context.HttpContext;
                if (!http.Request.Path.Value.Contains("/files/") && !http.Request.Path.Value.EndsWith("/ForceUpdateByAppName")
                    && http.Request.Headers.Authorization.ToString() != expected)
                    return Results.Unauthorized();
                return await next(context);
            });

            group.MapPost("/IsValidUser", (JsonElement token) =>
            {
                var user = token.ValueKind == JsonValueKind.String ? PinAuthService.UserOf(token.GetString()) : null;
                if (user == null)
                    return Results.Unauthorized();
                int session;
                lock (gate)
                    if (!sessions.TryGetValue(token.GetString(), out session))
                        sessions[token.GetString()] = session = sessions.Count + 1;
                var details = new JsonObject
                {
                    ["Table"] = new JsonArray(new JsonObject
                    {
                        ["TokenID"] = token.GetString(),
                        ["User_ID"] = user.Id.ToString(),
                        ["User_GlobalID"] = user.UserName ?? user.Email,
                        ["User_FirstName"] = user.FirstName,
                        ["User_LastName"] = user.LastName,
                        ["User_Email"] = user.Email,
                        ["User_Location"] = user.Location,
                        ["User_Designation"] = user.Designation,
                        ["curLoginDateTime"] = DateTime.Now.ToString("s"),
                    }),
                    ["Table1"] = new JsonArray(new JsonObject { ["SessionID"] = session.ToString() }),
                };
                return Text(details.ToJsonString());
            });

            group.MapPost("/AppLandingPage", (JsonElement body) =>
            {
                var attributes = body.GetProperty("mobileAttributes");
                int user = Int(attributes, "UserId"), page = Math.Max(1, Int(attributes, "PageNo"));
                var apps = ForOs(data, Str(attributes, "DeviceOS")).Skip((page - 1) * PageSize).Take(PageSize).ToList();
                var result = apps.Count == 0 ? NoResults : new JsonObject
                {
                    ["Table"] = new JsonArray(apps.Select(a => (JsonNode)new JsonObject
                    {
                        ["App_ID"] = a.AppId.ToString(),
                        ["App_logo"] = LogoOf(a),
                        ["APP_OS"] = a.OS,
                        ["APP_TITLE"] = a.Title,
                        ["APP_SIZE"] = a.Size,
                        ["UpdatedPushNotification"] = UpdatePending(user, a),
                        ["IsAppPublic"] = a.IsAppPublic,
                        ["App_CurrentVersion"] = a.Version,
                        ["App_URL"] = UrlOf(a),
                        ["IsOnStore"] = a.IsOnStore,
                        ["Package_Name"] = a.PackageName,
                    }).ToArray()),
                }.ToJsonString();
                return Results.Json(new JsonObject { ["AppLandingPageResult"] = result });
            });

            group.MapPost("/AppDetails", (JsonElement body) =>
            {
                var app = data.Apps.FirstOrDefault(a => a.AppId == Int(body, "AppId"));
                if (app == null)
                    return Text(NoResults);
                int user = Int(body, "UserId");
                List<Comment> comments;
                string installed;
                lock (gate)
                {
                    comments = data.Comments.Where(c => c.AppId == app.AppId).OrderByDescending(c => c.Id).ToList();
                    installs.TryGetValue((user, app.AppId), out installed);
                }
                var details = new JsonObject
                {
                    ["Table"] = new JsonArray(new JsonObject
                    {
                        ["AppID"] = app.AppId,
                        ["AppDetailsID"] = DetailsId(app),
                        ["AppTittle"] = app.Title,
                        ["App_Logo"] = LogoOf(app),
                        ["AppKeyfeatures"] = app.KeyFeatures,
                        ["AboutApp"] = app.About,
                        ["AppSize"] = app.Size,
                        ["AppCurrentVersion"] = app.Version,
                        ["UserCurrentAppVersion"] = installed,
                        ["AppUrl"] = UrlOf(app),
                        ["AppOS"] = app.OS,
                        ["TotalReviews"] = comments.Count,
                        ["AppRating"] = comments.Count == 0 ? 0 : Math.Round(comments.Average(c => c.Rating), 1),
                        ["UserAppStatus"] = installed == null ? null : "Installed",
                        ["AppDevelopers"] = app.Developers,
                        ["Designation"] = app.Designation,
                        ["NoOfDownload"] = app.Downloads,
                        ["DeveloperEmailID"] = app.DeveloperEmail,
                        ["lastUpdated"] = app.LastUpdated,
                        ["Instruction"] = app.Instruction,
                    }),
                    ["Table1"] = new JsonArray(Enumerable.Range(1, 5).Reverse().Select(star => (JsonNode)new JsonObject
                    {
                        ["UserAppRatings"] = star,
                        ["UsersCount"] = comments.Count(c => c.Rating == star),
                    }).ToArray()),
                    ["Table2"] = new JsonArray(app.Screenshots.Select((url, i) => (JsonNode)new JsonObject { ["ImageID"] = i + 1, ["ImageURL"] = url }).ToArray()),
                    ["Table3"] = new JsonArray(comments.Select(c => (JsonNode)new JsonObject
                    {
                        ["Comment_ID"] = c.Id,
                        ["Comment_Description"] = c.Text,
                        ["Name"] = NameOf(data, c.UserId),
                        ["Created_On"] = c.CreatedOn,
                        ["User_AppRating"] = c.Rating.ToString(),
                    }).ToArray()),
                    ["DownloadInstruction"] = new JsonArray(app.DownloadInstructions.Select((text, i) => (JsonNode)new JsonObject { ["InstNum"] = i + 1, ["Inststring"] = text }).ToArray()),
                };
                return Text(details.ToJsonString());
            });

            group.MapPost("/GetRatingGraph", (JsonElement body) =>
            {
                List<int> ratings;
                lock (gate)
                    ratings = data.Comments.Where(c => c.AppId == Int(body, "App_Id")).Select(c => c.Rating).ToList();
                JsonNode result = NoResults;
                if (ratings.Count > 0)
                {
                    var percentages = Enumerable.Range(1, 5).Reverse().Select(star => (JsonNode)new JsonObject
                    {
                        ["UserAppRatings"] = star,
                        ["RatePercentage"] = Math.Round(100.0 * ratings.Count(r => r == star) / ratings.Count),
                    }).ToArray();
                    result = new JsonArray(new JsonArray(percentages), new JsonArray(new JsonObject { ["AverageRating"] = Math.Round(ratings.Average(), 1) }));
                }
                return Results.Json(new JsonObject { ["GetRatingGraphResult"] = result });
            });

            group.MapPost("/MobileSearchApplication", (JsonElement body) =>
            {
                var text = Str(body, "SearchApp") ?? "";
                var found = ForOs(data, Str(body, "AppOS")).Where(a => a.Title.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase));
                return Results.Json(new JsonObject
                {
                    ["MobileSearchApplicationResult"] = new JsonArray(found.Select(a => (JsonNode)new JsonObject
                    {
                        ["App_DetailsID"] = DetailsId(a),
                        ["App_ID"] = a.AppId,
                        ["App_OS"] = a.OS,
                        ["App_Title"] = a.Title,
                        ["ImageLogo"] = null,
                        ["App_Logo"] = LogoOf(a),
                        ["App_Description"] = a.About,
                        ["App_KeyFeatures"] = a.KeyFeatures,
                        ["App_CurrentVersion"] = a.Version,
                        ["Package_Name"] = a.PackageName,
                        ["UpdatedPushNotification"] = false,
                    }).ToArray()),
                });
            });

            group.MapPost("/AppLogOut", (JsonElement body) =>
            {
                var token = Str(body.GetProperty("baseInfo"), "TokenID");
                var live = PinAuthService.UserOf(token) != null;
                if (live)
                    PinAuthService.End(token);
                return Results.Json(new JsonObject { ["AppLogOutResult"] = live ? "Logged out" : "" });
            });

            group.MapPost("/SaveUserAppComment", (JsonElement body) =>
            {
                var app = data.Apps.FirstOrDefault(a => DetailsId(a) == Int(body, "AppDetailsId"));
                var user = data.Users.FirstOrDefault(u => u.Id == Int(body, "UserId"));
                int rating = Int(body, "UserRating"), id = 0;
                if (app != null && user != null && rating >= 1 && rating <= 5)
                {
                    lock (gate)
                    {
                        id = data.Comments.Select(c => c.Id).DefaultIfEmpty(0).Max() + 1;
                        data.Comments.Add(new Comment { Id = id, AppId = app.AppId, UserId = user.Id, Rating = rating, Text = Str(body, "Comment"), CreatedOn = DateTime.Now.ToString("dd MMM yyyy") });
                    }
                }
                return Results.Json(new JsonObject { ["Table"] = new JsonArray(Status(id != 0, ("CommentID", id))) });
            });

            group.MapPost("/DeleteAppComment", (JsonElement body) =>
            {
                var review = body.GetProperty("appReview");
                bool done;
                lock (gate)
                {
                    var comment = data.Comments.FirstOrDefault(c => c.Id == Int(review, "CommentId") && c.AppId == Int(review, "AppId"));
                    var owner = comment == null ? null : data.Users.FirstOrDefault(u => u.Id == comment.UserId);
                    done = owner != null && string.Equals(owner.UserName ?? owner.Email, Str(body, "NTLoginID"), StringComparison.OrdinalIgnoreCase);
                    if (done)
                        data.Comments.Remove(comment);
                }
                return Results.Json(new JsonObject { ["DeleteAppCommentResult"] = new JsonArray(Status(done)) });
            });

            group.MapPost("/UpdateUserAppStatus", (JsonElement body) =>
            {
                var installed = body.GetProperty("appBase");
                var app = data.Apps.FirstOrDefault(a => a.AppId == Int(installed, "AppId"));
                if (app != null)
                {
                    lock (gate)
                    {
                        installs[(Int(installed, "UserId"), app.AppId)] = Str(installed, "AppCurrentVersion") ?? app.Version;
                        app.Downloads++;
                    }
                }
                var rows = new JsonArray(Status(app != null, ("NoOfDownload", app?.Downloads ?? 0)));
                return Results.Json(new JsonObject { ["UpdateUserAppStatusResult"] = rows.ToJsonString() });
            });

            group.MapPost("/ApplicationRegistration", (JsonElement body) =>
                Results.Json(new JsonObject { ["ApplicationRegistrationResult"] = "Registered" }));

            group.MapPost("/EditComment", (JsonElement body) =>
            {
                var review = body.GetProperty("appReview");
                int rating = Int(review, "UserRating");
                bool done;
                lock (gate)
                {
                    var comment = data.Comments.FirstOrDefault(c => c.Id == Int(review, "CommentId") && c.AppId == Int(review, "AppId") && c.UserId == Int(review, "UserId"));
                    done = comment != null && rating >= 1 && rating <= 5;
                    if (done)
                    {
                        comment.Text = Str(review, "Comment");
                        comment.Rating = rating;
                    }
                }
                return Results.Json(new JsonObject { ["EditCommentResult"] = new JsonObject { ["Table"] = new JsonArray(Status(done)) } });
            });

            group.MapPost("/ForceUpdate", (JsonElement body) =>
            {
                var version = data.AppVersions.FirstOrDefault(v => v.AppName == "ZENSANIA" && v.DeviceOS == Str(body, "Device_OS"));
                var row = new JsonObject { ["ForceUpdate"] = UpdateCode(version, Str(body, "CurrentVersion")), ["UserId"] = Int(body, "UserId") };
                return Results.Json(new JsonObject { ["ForceUpdateResult"] = new JsonObject { ["Table"] = new JsonArray(row) } });
            });

            group.MapPost("/ForceUpdateByAppName", (JsonElement body) =>
            {
                var version = data.AppVersions.FirstOrDefault(v => v.AppName == Str(body, "AppName") && v.DeviceOS == Str(body, "Device_OS"));
                var result = version == null ? "error" : new JsonObject
                {
                    ["Table"] = new JsonArray(new JsonObject { ["ForceUpdate"] = UpdateCode(version, Str(body, "CurrentVersion")), ["AppURL"] = version.AppURL }),
                }.ToJsonString();
                return Results.Json(new JsonObject { ["ForceUpdateByAppNameResult"] = result });
            });

            group.MapGet("/files/{name}", (string name) =>
            {
                // Logos and screenshots: a blank placeholder image.
                if (data.Apps.Any(a => a.Logo == name || a.Screenshots.Any(s => s.EndsWith("/" + name))))
                    return Results.File(BlankImage, "image/png", name);
                var app = data.Apps.FirstOrDefault(a => FileOf(a) == name);
                if (app == null)
                    return Results.NotFound();
                var package = System.Text.Encoding.UTF8.GetBytes($"stand-in package {app.PackageName} {app.Version}\n");
                return Results.File(package, "application/vnd.android.package-archive", name);
            });
        }

        /// <summary>A JSON string literal holding the text, as the service wraps its answers.</summary>
        static IResult Text(string text) => Results.Json(text);

        static IEnumerable<CatalogueApp> ForOs(Data data, string os) =>
            data.Apps.Where(a => string.Equals(a.OS, os, StringComparison.OrdinalIgnoreCase));

        static int DetailsId(CatalogueApp app) => 1000 + app.AppId;

        static string FileOf(CatalogueApp app) => $"{app.PackageName}-{app.Version}.apk";

        static string LogoOf(CatalogueApp app) => $"{Servers.Url}/ZENSANIAService/files/{app.Logo}";

        /// <summary>A 1x1 PNG.</summary>
        static readonly byte[] BlankImage = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        static string UrlOf(CatalogueApp app) => app.IsOnStore == 1 ? app.StoreUrl : $"{Servers.Url}/ZENSANIAService/files/{FileOf(app)}";

        static string NameOf(Data data, int userId)
        {
            var user = data.Users.FirstOrDefault(u => u.Id == userId);
            return user == null ? "" : (user.FirstName + " " + user.LastName).Trim();
        }

        static bool UpdatePending(int user, CatalogueApp app)
        {
            lock (gate)
                return installs.TryGetValue((user, app.AppId), out var version) && Compare(version, app.Version) < 0;
        }

        /// <summary>1: the version is below the minimum (update required); 2: below the latest; 0: current.</summary>
        static int UpdateCode(AppVersion version, string current)
        {
            if (version == null || current == null)
                return 0;
            return Compare(current, version.MinimumVersion) < 0 ? 1 : Compare(current, version.LatestVersion) < 0 ? 2 : 0;
        }

        static int Compare(string a, string b) =>
            Version.TryParse(a, out var x) && Version.TryParse(b, out var y) ? x.CompareTo(y) : string.CompareOrdinal(a, b);

        static JsonObject Status(bool done, params (string Name, int Value)[] extra)
        {
            var row = new JsonObject { ["RESULTCODE"] = done ? 1 : 0, ["STATUSCODE"] = done ? "Success" : "Failed" };
            foreach (var (name, value) in extra)
                row[name] = value;
            return row;
        }

        static string Str(JsonElement e, string name) =>
            e.TryGetProperty(name, out var v) ? (v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? null : v.GetRawText()) : null;

        static int Int(JsonElement e, string name) => int.TryParse(Str(e, name), out var n) ? n : 0;
    }

    public sealed class CatalogueApp
    {
        public int AppId { get; set; }
        public string Logo { get; set; }
        public string Title { get; set; }
        public string OS { get; set; }
        public string Version { get; set; }
        public string Size { get; set; }
        public string PackageName { get; set; }
        public int IsAppPublic { get; set; }
        public int IsOnStore { get; set; }
        public string StoreUrl { get; set; }
        public string KeyFeatures { get; set; }
        public string About { get; set; }
        public string Developers { get; set; }
        public string DeveloperEmail { get; set; }
        public string Designation { get; set; }
        public string Instruction { get; set; }
        public string LastUpdated { get; set; }
        public int Downloads { get; set; }
        public List<string> Screenshots { get; set; } = new List<string>();
        public List<string> DownloadInstructions { get; set; } = new List<string>();
    }

    public sealed class Comment
    {
        public int Id { get; set; }
        public int AppId { get; set; }
        public int UserId { get; set; }
        public int Rating { get; set; }
        public string Text { get; set; }
        public string CreatedOn { get; set; }
    }

    /// <summary>A user's installed version of an app, as UpdateUserAppStatus records it.</summary>
    public sealed class Install
    {
        public int UserId { get; set; }
        public int AppId { get; set; }
        public string Version { get; set; }
    }

    public sealed class AppVersion
    {
        public string AppName { get; set; }
        public string DeviceOS { get; set; }
        public string LatestVersion { get; set; }
        public string MinimumVersion { get; set; }
        public string AppURL { get; set; }
    }
}
