/*
 * Wraps the app's calls to the ZENSANIA web service, plus a few string and object helpers. Most
 * service methods follow one pattern. They set the static ServiceConstants.IsZENSANIAService flag
 * and post a JSON body to ZENSANIA_BASE_URL plus an endpoint. They then unwrap the reply, which is
 * often a JSON string that itself holds JSON, store the result in a static DataModel field where
 * there is one, and clear the flag. The list, detail, rating and search calls use WebClient with a
 * Basic Authorization header, and each call resets the process-wide certificate callback and the
 * host's connection limit. The others go through RestApiClient with a 30-second timeout. Failures
 * are swallowed and come back as null, 0 or a set App flag, so callers must check results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using ZENSANIA.Model;
using ZENSANIA.Model.ServiceModel;
using ZENSANIA.Models.ServiceModel;
using ZENSANIA.Service.WebService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using ModernHttpClient;


namespace ZENSANIA
{
    /// <summary>
    /// Holds no state of its own but writes static fields on ServiceConstants, DataModel, App and
    /// ServicePointManager. Because those are process-wide, overlapping calls see each other's
    /// flag, cached data and certificate callback.
    /// </summary>
    public static class WebServiceMethods
    {
        #region Public Methods

        /// <summary>
        /// Deep-copies through a Json.NET round trip: the object is serialized to text and a new
        /// instance is read back. Only members Json.NET writes and can read back are carried over,
        /// and objects shared inside the graph become separate copies. A null reference returns
        /// default(T). For a value type, boxing makes the null check false, so the copy always
        /// runs.
        /// </summary>
        public static T Clone<T>(this T source)
        {
            if (ReferenceEquals(source, null))
            {
                return default(T);
            }

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        /// <summary>
        /// Builds a query string that starts with '?' and joins escaped key=value pairs with
        /// '&amp;', in the dictionary's enumeration order. Example: {"q":"a b","n":"1"} gives
        /// "?q=a%20b&amp;n=1". An empty dictionary gives just "?". A null dictionary or a null
        /// value throws inside the try, so the caller gets string.Empty rather than an exception.
        /// </summary>
        public static string ToQueryString(Dictionary<string, string> nvc)
        {
            try
            {
                var sb = new StringBuilder("?");

                // first suppresses the separator before the opening pair, so the output never
                // starts with "?&".
                bool first = true;

                foreach (string key in nvc.Keys)
                {
                    string value = nvc[key];

                    if (!first)
                    {
                        sb.Append("&");
                    }

                    sb.AppendFormat("{0}={1}", Uri.EscapeDataString(key), Uri.EscapeDataString(value));

                    first = false;
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Fills "{key}" placeholders in BaseURL with escaped values. The key is escaped too before
        /// matching, so a placeholder must appear in BaseURL in escaped form: key "a b" matches
        /// "{a%20b}", not "{a b}". Example: "/apps/{id}" with {"id":"7 x"} gives "/apps/7%20x".
        /// Every occurrence of a matched placeholder is replaced, and placeholders with no matching
        /// key stay as written. A null dictionary or value returns string.Empty.
        /// </summary>
        public static string ToURLString(string BaseURL, Dictionary<string, string> nvc)
        {
            try
            {
                var sb = new StringBuilder(BaseURL);

                foreach (string key in nvc.Keys)
                {
                    string value = nvc[key];

                    sb.Replace("{" + Uri.EscapeDataString(key.ToString()) + "}", Uri.EscapeDataString(value.ToString()));
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Plain String.Replace of every occurrence of tag. Unlike the two builders above it has no
        /// try, so a null URL, a null tag or an empty tag throws to the caller.
        /// </summary>
        public static string Replace(string URL, string tag, string item)
        {
            return URL.Replace(tag, item);
        }

        #endregion

        /// <summary>
        /// Posts the token, serialized by JSONParser, to /IsValidUser and returns the user details,
        /// which are also stored in the shared DataModel.userdetails. The reply is deserialized
        /// twice: the first untyped pass yields a token whose text is then read as UserDetails.
        /// This accepts both a plain JSON object and a JSON string that wraps one. A null reply or
        /// any exception returns null, and on those paths the flag set below stays true.
        /// </summary>
        public static async Task<UserDetails> IsValidUser(string token)
        {
            string responseModel = null;

            try
            {
                // Setting to make sure connection is ZENSANIA
                ServiceConstants.IsZENSANIAService = true;

                RestApiClient apiClient = new RestApiClient();

                RequestInfo request = new RequestInfo();
                // The endpoint is relative; the full address is ZENSANIA_BASE_URL plus this path, with
                // a 30-second timeout.
                request.Endpoint = "/IsValidUser";
                request.RequestBody = JSONParser.SerialiseObject(token);
                request.HttpMethod = HttpMethod.POST;
                apiClient.Timeout = TimeSpan.FromMilliseconds(30000);
                apiClient.ApiUrlBase = ServiceConstants.ZENSANIA_BASE_URL;
                responseModel = await apiClient.GetServiceResponse(request);

                if (responseModel != null)
                {
                    // The shared field is assigned only after typed deserialization succeeds, so a
                    // parse failure leaves the previous user details in DataModel.
                    DataModel.userdetails = JsonConvert.DeserializeObject<UserDetails>(JsonConvert.DeserializeObject(responseModel.ToString()).ToString());
                    ServiceConstants.IsZENSANIAService = false;

                    return DataModel.userdetails;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Downloads an image and wraps its bytes as a Xamarin.Forms ImageSource. It first clears
        /// the service flag and installs RestApiClient.PinPublicKey as the process-wide certificate
        /// callback. A non-success status returns null. Any exception also returns null, including
        /// a malformed address rejected by the Uri constructor.
        /// </summary>
        public static async Task<ImageSource> ConvertImageSource(string URI)
        {
            try
            {
                ServiceConstants.IsZENSANIAService = false;
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RestApiClient.PinPublicKey);

                // GZip decompression is requested on the native handler, and the using block
                // disposes the client once the bytes have been read.
                using (HttpClient httpClient = new HttpClient(new NativeMessageHandler()
                { AutomaticDecompression = System.Net.DecompressionMethods.GZip }))
                {
                    Uri uri = new Uri(URI);
                    HttpResponseMessage response = await httpClient.GetAsync(uri);

                    if (response.IsSuccessStatusCode)
                    {
                        Byte[] content = await response.Content.ReadAsByteArrayAsync();
                        // The factory makes a fresh MemoryStream over the same byte array on each
                        // call, so the image can be read more than once. The array stays alive
                        // with the ImageSource after the HttpClient is disposed.
                        return ImageSource.FromStream(() => new MemoryStream(content));
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the landing-page app list, rebuilds each entry as a new Apps object with a
        /// platform-specific Package_Name, and stores the sorted result in
        /// DataModel.AppLandingPageLists. The reply's AppLandingPageResult field holds either the
        /// text "No Results Found" or a JSON object in string form with a Table array. An empty
        /// reply, the no-results text and any failure each return null.
        /// </summary>
        public static async Task<List<ZENSANIA.Models.ServiceModel.Apps>> GetAppLandingPageLists(LandingPageReq landingPageReq)
        {
            try
            {
                // i counts only the iOS entries whose title matches none of the fixed names, and
                // it picks the numbered scheme for each. It restarts at 0 on every call, so the
                // scheme an app gets depends on its position in the server's order.
                int i = 0;
                var client = new System.Net.WebClient();
                // ServicePointManager keeps one ServicePoint per host. This limit of 400
                // concurrent connections therefore applies to every request to the base URL's host
                // for the rest of the process, not only to this client.
                System.Net.ServicePoint s = ServicePointManager.FindServicePoint(new Uri(ServiceConstants.ZENSANIA_BASE_URL));
                s.ConnectionLimit = 400;
                ServiceConstants.IsZENSANIAService = true;
                // Assigning the callback replaces any earlier one for all
                // ServicePointManager-based requests in the process, including the WebClient calls
                // in the other methods here.
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RestApiClient.PinPublicKey);

                // The Basic credentials are the ASCII bytes of "username:password" from
                // ServiceConstants, Base64-encoded. Any character outside ASCII becomes '?' before
                // encoding.
                var byteArray = Encoding.ASCII.GetBytes(ServiceConstants.ServiceZENSANIAUsername + ":" + ServiceConstants.ServiceZensaNiaPassword);

                var base64String = Convert.ToBase64String(byteArray);

                var basicAuthentication = "Basic " + base64String;

                // Formatting.Indented only adds whitespace; the server receives the same JSON
                // values either way.
                var dataString = JsonConvert.SerializeObject(landingPageReq, Formatting.Indented);

                // A new WebClient is created per call, so these headers go out only with the
                // single upload below and never carry over between requests.
                client.Headers["Content-type"] = "application/json; charset=utf-8";
                client.Headers.Add("Authorization", basicAuthentication);

                // The upload is awaited, so the caller's thread is free until the reply arrives; a
                // non-success status throws WebException, which the catch below handles.
                var result = await client.UploadStringTaskAsync(ServiceConstants.ZENSANIA_BASE_URL + "/AppLandingPage", "POST", dataString);
                // A null or empty reply returns null without setting App.IsServerIssue, unlike the
                // failure paths at the end.
                if (result != null && result != "")
                {
                    // The cast reads the field as text. If the field is missing, the cast gives
                    // null, which passes the check below and then fails in JObject.Parse, landing
                    // in the general catch.
                    string jsonString = (string)JObject.Parse(result)["AppLandingPageResult"];

                    if (jsonString != "No Results Found")
                    {
                        // The inner JSON text is parsed and re-serialized before typed
                        // deserialization. Its Table array supplies the entries copied below.
                        AppLandingPageResult myDeserializedClass = JsonConvert.DeserializeObject<AppLandingPageResult>(JObject.Parse(jsonString).ToString());
                        List<Apps> appLandingPageList = new List<Apps>();
                        foreach (Apps appLandingPage in myDeserializedClass.Table)
                        {
                            try
                            {
                                Apps apps = new Apps();
                                apps.App_ID = appLandingPage.App_ID;
                                apps.App_logo = appLandingPage.App_logo;
                                apps.APP_OS = appLandingPage.APP_OS;
                                // Line breaks are stripped from the stored title, and the scheme
                                // lookup below compares that stripped title.
                                apps.APP_TITLE = appLandingPage.APP_TITLE.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                                // UserAppStatus starts as the string "false" for every entry, and
                                // nothing in this method changes it.
                                apps.UserAppStatus = "false";
                                apps.APP_SIZE = appLandingPage.APP_SIZE;
                                  apps.UpdatedPushNotification = appLandingPage.UpdatedPushNotification;
                                apps.IsAppPublic = appLandingPage.IsAppPublic;
                                apps.App_CurrentVersion = appLandingPage.App_CurrentVersion;
                                apps.App_URL = appLandingPage.App_URL;
                                apps.App_URL = appLandingPage.App_URL;
                                apps.IsOnStore = appLandingPage.IsOnStore;
                                if (Device.OS == TargetPlatform.iOS)
                                {
                                    System.Console.WriteLine("Device.RuntimePlatform.ToLower()", "Device.RuntimePlatform.ToLower()" + Device.RuntimePlatform.ToLower());
                                }
                                // On iOS the package name is a URL scheme chosen from the title.
                                // Seven fixed titles map to their own schemes, and other titles
                                // take numbered schemes 1 to 10 in the order they appear. Example:
                                // titles [fixed, X, Y] give X scheme 1 and Y scheme 2. From the
                                // eleventh unmatched title on, no branch applies and Package_Name
                                // stays unset.
                                if (Device.RuntimePlatform.ToLower() == "ios")
                                {
                                    // TrimEnd lets a title with trailing spaces still match.
                                    // Leading spaces or different letter case do not match.
                                    if (apps.APP_TITLE.TrimEnd() == "Fentavio IT Help")
                                    {
                                        apps.Package_Name = "ITHelp://";
                                    }
                                    else if (apps.APP_TITLE.TrimEnd() == "Job Feed")
                                    {
                                        apps.Package_Name = "MyAssignment://";
                                    }
                                    else if (apps.APP_TITLE.TrimEnd() == "Fentavio ACE")
                                    {
                                        apps.Package_Name = "FentavioACE://";
                                    }
                                    else if (apps.APP_TITLE.TrimEnd() == "Talent News")
                                    {
                                        apps.Package_Name = "talent://";
                                    }
                                    else if (apps.APP_TITLE.TrimEnd() == "VMA")
                                    {
                                        apps.Package_Name = "VisitorMobile://";
                                    }
                                    else if (apps.APP_TITLE.TrimEnd() == "Approval Center")
                                    {
                                        apps.Package_Name = "ApprovalCenter://";
                                    }
                                    else if (apps.APP_TITLE.TrimEnd() == "CRES SmartOffice")
                                    {
                                        apps.Package_Name = "smartoffice://";
                                    }
                                    else if (i == 0)
                                    {
                                        apps.Package_Name = "LormevexApp1://";
                                        i++;
                                    }
                                    else if (i == 1)
                                    {
                                        apps.Package_Name = "LormevexApp2://";
                                        i++;
                                    }
                                    else if (i == 2)
                                    {
                                        apps.Package_Name = "LormevexApp3://";
                                        i++;
                                    }
                                    else if (i == 3)
                                    {
                                        apps.Package_Name = "LormevexApp4://";
                                        i++;
                                    }
                                    else if (i == 4)
                                    {
                                        apps.Package_Name = "LormevexApp5://";
                                        i++;
                                    }
                                    else if (i == 5)
                                    {
                                        apps.Package_Name = "LormevexApp6://";
                                        i++;
                                    }
                                    else if (i == 6)
                                    {
                                        apps.Package_Name = "LormevexApp7://";
                                        i++;
                                    }
                                    else if (i == 7)
                                    {
                                        apps.Package_Name = "LormevexApp8://";
                                        i++;
                                    }
                                    else if (i == 8)
                                    {
                                        apps.Package_Name = "LormevexApp9://";
                                        i++;
                                    }
                                    else if (i == 9)
                                    {
                                        apps.Package_Name = "LormevexApp10://";
                                        i++;
                                    }
                                }
                                else
                                {
                                    // On other platforms the server's package name is used,
                                    // trimmed. A null name is replaced by a fixed placeholder
                                    // string, so Package_Name is never null on this path.
                                    apps.Package_Name = appLandingPage.Package_Name != null ? appLandingPage.Package_Name.Trim() : "6868jhj";
                                }

                                appLandingPageList.Add(apps);
                                // Each entry is also appended to the shared DataModel list while
                                // the loop runs, and that shared list is replaced by the sorted
                                // copy after the loop. If the shared list is null here, the
                                // NullReferenceException goes through the rethrow below to the
                                // outer catch.
                                DataModel.AppLandingPageLists.Add(apps);
                            }
                            catch (Exception ex)
                            {
                                // An error on one entry is rethrown. It aborts the whole list and
                                // reaches the general catch, which sets App.IsServerIssue and
                                // returns null.
                                throw ex;
                            }
                        }
                        // OrderByDescending is a stable sort: entries with the larger IsAppPublic
                        // value come first and keep the server's order within each group. The same
                        // sorted list is stored in DataModel and returned.
                        DataModel.AppLandingPageLists = appLandingPageList = appLandingPageList.OrderByDescending(a => a.IsAppPublic).ToList();
                        ServiceConstants.IsZENSANIAService = false;
                        return DataModel.AppLandingPageLists;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (WebException httpEx)
            {
                // A WebException with no response, such as a timeout or a name-resolution failure,
                // makes the ?. expression null. Null is not OK, so those failures also set
                // App.IsServerIssue. Both branches return null.
                if ((httpEx.Response as HttpWebResponse)?.StatusCode != HttpStatusCode.OK)
                {
                    App.IsServerIssue = true;
                    return null;
                }
                return null;
            }
            catch (Exception ex)
            {
                App.IsServerIssue = true;
                return null;
            }

        }

        /// <summary>
        /// Posts the detail request to /AppDetails with the same WebClient, connection-limit,
        /// callback and Basic-auth setup as the list call, and stores the result in
        /// DataModel.AppLandingdetailPageData. Failures here set App.IsServerDownIssue, a different
        /// flag from the one the list call sets.
        /// </summary>
        public static async Task<AppDetailpage> GetAppLandingPageDetails(AppDetailsReq appsDetailReq)
        {
            try
            {
                var client = new System.Net.WebClient();
                System.Net.ServicePoint s = ServicePointManager.FindServicePoint(new Uri(ServiceConstants.ZENSANIA_BASE_URL));
                s.ConnectionLimit = 400;
                ServiceConstants.IsZENSANIAService = true;
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RestApiClient.PinPublicKey);

                var byteArray = Encoding.ASCII.GetBytes(ServiceConstants.ServiceZENSANIAUsername + ":" + ServiceConstants.ServiceZensaNiaPassword);

                var base64String = Convert.ToBase64String(byteArray);

                var basicAuthentication = "Basic " + base64String;

                var dataString = JsonConvert.SerializeObject(appsDetailReq, Formatting.Indented);

                client.Headers["Content-type"] = "application/json; charset=utf-8";
                client.Headers.Add("Authorization", basicAuthentication);

                var webResponse = await client.UploadStringTaskAsync(ServiceConstants.ZENSANIA_BASE_URL + "/AppDetails", "POST", dataString);
                // Untyped deserialization turns the body into a token. When the body is the JSON
                // string "No Results Found", its text equals the sentinel and null is returned,
                // leaving the shared detail data as it was. A null body throws here and goes to
                // the general catch.
                if (JsonConvert.DeserializeObject(webResponse.ToString()).ToString() != "No Results Found")
                {
                    // Ignoring nulls and unknown members lets the reply carry extra or empty
                    // fields without failing, and null values keep the model's defaults.
                    JsonSerializerSettings jsonSerializerSetting = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    // The token's text is deserialized again, so this works both for a plain
                    // object body and for a JSON string that wraps the object.
                    DataModel.AppLandingdetailPageData = JsonConvert.DeserializeObject<AppDetailpage>(JsonConvert.DeserializeObject(webResponse.ToString()).ToString(), jsonSerializerSetting);

                    ServiceConstants.IsZENSANIAService = false;
                    return DataModel.AppLandingdetailPageData;
                }
                else
                {
                    return null;
                }
            }
            catch (WebException httpEx)
            {
                // A WebException without a response gives null from the ?. chain, which counts as
                // not OK. This branch sets the flag but leaves the previous
                // AppLandingdetailPageData in DataModel. The clearing below runs only for a
                // WebException whose response status is OK.
                if ((httpEx.Response as HttpWebResponse)?.StatusCode != HttpStatusCode.OK)
                {
                    App.IsServerDownIssue = true;
                    return null;
                }

                DataModel.AppLandingdetailPageData = null;
                return null;
            }
            catch (Exception ex)
            {
                DataModel.AppLandingdetailPageData = null;
                App.IsServerDownIssue = true;
                return null;
            }
        }
        /// <summary>
        /// Fetches the rating distribution and average for an app from /GetRatingGraph and stores
        /// them in DataModel.AppRatingDetail. The reply's GetRatingGraphResult field is either "No
        /// Results Found" or a string holding a JSON array of two arrays: rating rows first, then
        /// the average. Any exception clears the shared rating detail and returns null. The
        /// no-results and empty-array paths also return null but leave the shared detail unchanged.
        /// </summary>
        public static async Task<AppRatingDetail> GetRatingGraphDetails(RatingGraphDetailsReq appsDetailReq)
        {
            try
            {
                var client = new System.Net.WebClient();
                System.Net.ServicePoint s = ServicePointManager.FindServicePoint(new Uri(ServiceConstants.ZENSANIA_BASE_URL));
                s.ConnectionLimit = 400;
                ServiceConstants.IsZENSANIAService = true;
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RestApiClient.PinPublicKey);

                var byteArray = Encoding.ASCII.GetBytes(ServiceConstants.ServiceZENSANIAUsername + ":" + ServiceConstants.ServiceZensaNiaPassword);

                var base64String = Convert.ToBase64String(byteArray);

                var basicAuthentication = "Basic " + base64String;

                var dataString = JsonConvert.SerializeObject(appsDetailReq, Formatting.Indented);

                client.Headers["Content-type"] = "application/json; charset=utf-8";
                client.Headers.Add("Authorization", basicAuthentication);

                var webResponse = await client.UploadStringTaskAsync(ServiceConstants.ZENSANIA_BASE_URL + "/GetRatingGraph", "POST", dataString);
                if (JsonConvert.DeserializeObject(webResponse.ToString()).ToString() != "No Results Found")
                {
                    JsonSerializerSettings jsonSerializerSetting = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };

                    JsonConvert.DeserializeObject<AppRatingDetail>(JsonConvert.DeserializeObject(webResponse.ToString()).ToString(), jsonSerializerSetting);
                    // GetRatingGraphResult must be present. If it is missing, the ToString call on
                    // the next line throws and the catch returns null.
                    JToken getRatingGraphResult = JObject.Parse(JsonConvert.DeserializeObject(webResponse.ToString()).ToString())["GetRatingGraphResult"];
                    if (getRatingGraphResult.ToString() == "No Results Found")
                    {
                        return null;
                    }
                    // The field text is parsed as an array, re-read untyped and parsed again,
                    // which yields the outer array of two inner arrays.
                    JArray obj = JArray.Parse(JsonConvert.DeserializeObject(JArray.Parse(getRatingGraphResult.ToString()).ToString()).ToString());
                    if (obj != null && obj.Count != 0)
                    {
                        AppRatingDetail ratingDetail = new AppRatingDetail();
                        ratingDetail.UserRatingPercentage = new List<UserRatingPercentage>();
                        // Each row of the first inner array becomes a UserRatingPercentage, with
                        // both values kept as strings. A row missing either property throws, and
                        // the whole call returns null.
                        if (obj[0] != null)
                        {
                            foreach (JObject item1 in obj[0].ToList())
                            {
                                JToken UserAppRating = item1["UserAppRatings"];
                                JToken RatePercentage = item1["RatePercentage"];
                                UserRatingPercentage RatingPercentage = new UserRatingPercentage();
                                RatingPercentage.UserAppRatings = UserAppRating.ToString();
                                RatingPercentage.RatePercentage = RatePercentage.ToString();
                                ratingDetail.UserRatingPercentage.Add(RatingPercentage);
                            }

                        }
                        // Indexing obj[1] needs at least two elements. An array holding only the
                        // rating rows throws ArgumentOutOfRangeException, which the catch turns
                        // into null. If the second array has several rows, the last AverageRating
                        // wins.
                        if (obj[1] != null)
                        {
                            foreach (JObject item2 in obj[1].ToList())
                            {
                                ratingDetail.AverageRating = item2["AverageRating"].ToString();
                            }
                        }
                        if (ratingDetail != null)
                        {
                            // The shared DataModel.AppRatingDetail is replaced only after both
                            // arrays are read. A failure while reading instead reaches the catch,
                            // which sets it to null.
                            DataModel.AppRatingDetail = ratingDetail;
                        }
                    }
                    else
                    {
                        return null;
                    }
                    ServiceConstants.IsZENSANIAService = false;
                    return DataModel.AppRatingDetail;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                DataModel.AppRatingDetail = null;
                return null;
            }
        }
        /// <summary>
        /// Runs an app search through /MobileSearchApplication and maps each result to a new Apps
        /// object, with the same iOS scheme rules as the landing list. Unlike that call, it stores
        /// nothing in DataModel and sets no App flag. An empty result, a failure on any single item
        /// and any other exception all give null.
        /// </summary>
        public static async Task<List<ZENSANIA.Models.ServiceModel.Apps>> SearchApps(SearchAppsReq searchAppsReq)
        {
            try
            {
                // i numbers the iOS results that match none of the fixed titles and restarts at 0
                // on each search. Numbered schemes therefore follow the order of the search
                // results and may not agree with the landing list when the order differs.
                int i = 0; ;
                var client = new System.Net.WebClient();
                System.Net.ServicePoint s = ServicePointManager.FindServicePoint(new Uri(ServiceConstants.ZENSANIA_BASE_URL));
                s.ConnectionLimit = 400;
                ServiceConstants.IsZENSANIAService = true;
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RestApiClient.PinPublicKey);

                var byteArray = Encoding.ASCII.GetBytes(ServiceConstants.ServiceZENSANIAUsername + ":" + ServiceConstants.ServiceZensaNiaPassword);

                var base64String = Convert.ToBase64String(byteArray);

                var basicAuthentication = "Basic " + base64String;

                var dataString = JsonConvert.SerializeObject(searchAppsReq, Formatting.Indented);

                client.Headers["Content-type"] = "application/json; charset=utf-8";
                client.Headers.Add("Authorization", basicAuthentication);

                var webResponse = await client.UploadStringTaskAsync(ServiceConstants.ZENSANIA_BASE_URL + "/MobileSearchApplication", "POST", dataString);
                // The body is unwrapped untyped and parsed as an object. Its
                // MobileSearchApplicationResult field is then parsed as an array and read as a
                // list. A missing field throws and ends in the outer catch with null.
                List<MobileSearchApplicationResult> SearchResults = JsonConvert.DeserializeObject<List<MobileSearchApplicationResult>>(JArray.Parse(JObject.Parse(JsonConvert.DeserializeObject(webResponse.ToString()).ToString())["MobileSearchApplicationResult"].ToString()).ToString());

                if (SearchResults != null && SearchResults.Count > 0)
                {
                    List<Apps> appLandingPageList = new List<Apps>();
                    foreach (MobileSearchApplicationResult appLandingPage in SearchResults)
                    {
                        try
                        {
                            Apps apps = new Apps();
                            // App_ID arrives as a number in search results and is converted to the
                            // string form that Apps uses.
                            apps.App_ID = appLandingPage.App_ID != 0 ? Convert.ToString(appLandingPage.App_ID) : "0";
                            // ImageLogo is preferred and App_Logo is the fallback. When both are
                            // null, neither branch runs and this method assigns no App_logo.
                            if (appLandingPage.ImageLogo != null)
                            {
                                //in case of search second api does not send logo
                                apps.App_logo = appLandingPage.ImageLogo != null ? appLandingPage.ImageLogo : "imgNoApps.png";
                            }
                            else if (appLandingPage.App_Logo != null)
                            {
                                //in this case when we pull all apps
                                apps.App_logo = appLandingPage.App_Logo != null ? appLandingPage.App_Logo : "imgNoApps.png";
                            }
                            apps.UpdatedPushNotification = appLandingPage.UpdatedPushNotification;
                            apps.APP_OS = appLandingPage.App_OS;
                            // The title is copied as is. A null App_Title makes the TrimEnd calls
                            // below throw on iOS, and the per-item catch then returns null for the
                            // whole search.
                            apps.APP_TITLE = appLandingPage.App_Title;
                            apps.UserAppStatus = "false";
                            // Same scheme selection as the landing list: fixed titles first, then
                            // numbered schemes 1 to 10. Unmatched titles beyond the tenth get no
                            // Package_Name.
                            if (Device.RuntimePlatform.ToLower() == "ios")
                            {
                                if (apps.APP_TITLE.TrimEnd() == "Fentavio IT Help")
                                {
                                    apps.Package_Name = "ITHelp://";
                                }
                                else if (apps.APP_TITLE.TrimEnd() == "Job Feed")
                                {
                                    apps.Package_Name = "MyAssignment://";
                                }
                                else if (apps.APP_TITLE.TrimEnd() == "Fentavio ACE")
                                {
                                    apps.Package_Name = "FentavioACE://";
                                }
                                else if (apps.APP_TITLE.TrimEnd() == "Talent News")
                                {
                                    apps.Package_Name = "talent://";
                                }
                                else if (apps.APP_TITLE.TrimEnd() == "VMA")
                                {
                                    apps.Package_Name = "VisitorMobile://";
                                }
                                else if (apps.APP_TITLE.TrimEnd() == "Approval Center")
                                {
                                    apps.Package_Name = "ApprovalCenter://";
                                }
                                else if (apps.APP_TITLE.TrimEnd() == "CRES SmartOffice")
                                {
                                    apps.Package_Name = "smartoffice://";
                                }
                                else if (i == 0)
                                {
                                    apps.Package_Name = "LormevexApp1://";
                                    i = i + 1;
                                }
                                else if (i == 1)
                                {
                                    apps.Package_Name = "LormevexApp2://";
                                    i = i + 1;
                                }
                                else if (i == 2)
                                {
                                    apps.Package_Name = "LormevexApp3://";
                                    i = i + 1;
                                }
                                else if (i == 3)
                                {
                                    apps.Package_Name = "LormevexApp4://";
                                    i = i + 1;
                                }
                                else if (i == 4)
                                {
                                    apps.Package_Name = "LormevexApp5://";
                                    i = i + 1;
                                }
                                else if (i == 5)
                                {
                                    apps.Package_Name = "LormevexApp6://";
                                    i = i + 1;
                                }
                                else if (i == 6)
                                {
                                    apps.Package_Name = "LormevexApp7://";
                                    i = i + 1;
                                }
                                else if (i == 7)
                                {
                                    apps.Package_Name = "LormevexApp8://";
                                    i = i + 1;
                                }
                                else if (i == 8)
                                {
                                    apps.Package_Name = "LormevexApp9://";
                                    i = i + 1;
                                }
                                else if (i == 9)
                                {
                                    apps.Package_Name = "LormevexApp10://";
                                    i = i + 1;
                                }

                            }
                            else
                            {
                                // Off iOS, the server's package name is copied untrimmed and may
                                // be null, whereas the landing list trims it and substitutes a
                                // placeholder.
                                apps.Package_Name = appLandingPage.Package_Name;

                            }

                            appLandingPageList.Add(apps);
                        }
                        catch (Exception ex)
                        {
                            // A failure on any single result discards the entries already built
                            // and returns null for the whole search.
                            System.Console.WriteLine(ex);
                            return null;
                        }
                    }

                    return appLandingPageList;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Posts the logout request to /AppLogOut and returns the AppLogOutResult text from the
        /// reply. Any parse failure returns null, and the flag is cleared on both the success and
        /// failure paths.
        /// </summary>
        public static async Task<string> LogoutApp(AppLogoutReq logoutReq)
        {
            try
            {
                // Setting to make sure connection is ZENSANIA
                ServiceConstants.IsZENSANIAService = true;

                RestApiClient apiClient = new RestApiClient();

                RequestInfo request = new RequestInfo();
                request.Endpoint = "/AppLogOut";
                request.RequestBody = JSONParser.SerialiseObject(logoutReq);
                request.HttpMethod = HttpMethod.POST;
                apiClient.Timeout = TimeSpan.FromMilliseconds(30000);
                apiClient.ApiUrlBase = ServiceConstants.ZENSANIA_BASE_URL;
                // The reply is read with ToString before being deserialized into AppLogOut, so a
                // null reply throws here and the catch returns null.
                AppLogOut logOuTObj = JsonConvert.DeserializeObject<AppLogOut>((await apiClient.GetServiceResponse(request)).ToString());
                ServiceConstants.IsZENSANIAService = false;
                return logOuTObj.AppLogOutResult;
            }
            catch (Exception ex)
            {
                ServiceConstants.IsZENSANIAService = false;
                return null;
            }
        }

        /// <summary>
        /// Saves a comment through /SaveUserAppComment and returns the CommentID of the first row
        /// in the reply's Table array. The reply goes through two untyped deserializations before
        /// parsing, so a JSON object wrapped in up to two layers of JSON string is accepted. An
        /// empty Table returns null, and every path clears the flag.
        /// </summary>
        public static async Task<string> SendComments(CommentsSend commentsSend)
        {
            try
            {
                // Setting to make sure connection is ZENSANIA
                ServiceConstants.IsZENSANIAService = true;
                RestApiClient apiClient = new RestApiClient();

                RequestInfo request = new RequestInfo();
                request.Endpoint = "/SaveUserAppComment";
                request.RequestBody = JSONParser.SerialiseObject(commentsSend);
                request.HttpMethod = HttpMethod.POST;
                apiClient.Timeout = TimeSpan.FromMilliseconds(30000);
                apiClient.ApiUrlBase = ServiceConstants.ZENSANIA_BASE_URL;
                var response = await apiClient.GetServiceResponse(request);
                JToken objtest = JObject.Parse(JsonConvert.DeserializeObject(JsonConvert.DeserializeObject(response.ToString()).ToString()).ToString());
                // Each row must carry RESULTCODE, STATUSCODE and CommentID, since a missing one
                // makes ToString throw and the catch return null. Only the first row's CommentID
                // is returned.
                foreach (var item in objtest["Table"])
                {
                    string ResultResponse = item["RESULTCODE"].ToString();
                    string StatusResponse = item["STATUSCODE"].ToString();
                    string Commentid = item["CommentID"].ToString();
                    ServiceConstants.IsZENSANIAService = false;
                    return Commentid;
                }

                ServiceConstants.IsZENSANIAService = false;
                return null;
            }
            catch (Exception ex)
            {
                ServiceConstants.IsZENSANIAService = false;
                return null;
            }
        }

        /// <summary>
        /// Deletes a comment through /DeleteAppComment and returns the STATUSCODE of the first row.
        /// The reply is unwrapped once, and its DeleteAppCommentResult field holds the array as
        /// JSON text, which is parsed separately. An empty array returns null, and a parse failure
        /// or missing field returns null through the catch.
        /// </summary>
        public static async Task<string> DeleteComments(DeleteCommentsReq deleteCommentsReq)
        {
            try
            {
                // Setting to make sure connection is ZENSANIA
                ServiceConstants.IsZENSANIAService = true;
                RestApiClient apiClient = new RestApiClient();

                RequestInfo request = new RequestInfo();
                request.Endpoint = "/DeleteAppComment";
                request.RequestBody = JSONParser.SerialiseObject(deleteCommentsReq);
                request.HttpMethod = HttpMethod.POST;
                apiClient.Timeout = TimeSpan.FromMilliseconds(30000);
                apiClient.ApiUrlBase = ServiceConstants.ZENSANIA_BASE_URL;
                var response = await apiClient.GetServiceResponse(request);

                var jsonResponseModel = JsonConvert.DeserializeObject(response.ToString());
                JToken objtest = JObject.Parse(JsonConvert.DeserializeObject(response.ToString()).ToString());
                JArray someobj = JArray.Parse(objtest["DeleteAppCommentResult"].ToString());
                foreach (var item in someobj)
                {
                    string ResultResponse = item["RESULTCODE"].ToString();
                    string StatusResponse = item["STATUSCODE"].ToString();
                    ServiceConstants.IsZENSANIAService = false;
                    return StatusResponse;
                }

                ServiceConstants.IsZENSANIAService = false;
                return null;

            }
            catch (Exception ex)
            {
                ServiceConstants.IsZENSANIAService = false;
                return null;
            }
        }

        /// <summary>
        /// Reports a user's app status change to /UpdateUserAppStatus and returns the NoOfDownload
        /// value of the first result row as text. Here the reply is parsed directly as a JSON
        /// object without unwrapping. Its UpdateUserAppStatusResult field must be a string
        /// containing a JSON array. An empty array or any failure returns null.
        /// </summary>
        public static async Task<string> UpdateUserAppStatus(UpdateUserApp updateUserApp)
        {
            try
            {
                // Setting to make sure connection is ZENSANIA
                ServiceConstants.IsZENSANIAService = true;
                RestApiClient apiClient = new RestApiClient();

                RequestInfo request = new RequestInfo();
                request.Endpoint = "/UpdateUserAppStatus";
                request.RequestBody = JSONParser.SerialiseObject(updateUserApp);
                request.HttpMethod = HttpMethod.POST;
                apiClient.Timeout = TimeSpan.FromMilliseconds(30000);
                apiClient.ApiUrlBase = ServiceConstants.ZENSANIA_BASE_URL;
                var response = await apiClient.GetServiceResponse(request);

                var jsonResponseModel = JsonConvert.DeserializeObject(response.ToString());
                JToken objtest = JObject.Parse(response);
                // The string cast reads the field's text. A missing field gives null, and
                // JArray.Parse then throws, ending in the catch.
                JArray someobj = JArray.Parse((string)objtest["UpdateUserAppStatusResult"]);
                foreach (var item in someobj)
                {
                    string ResultResponse = item["RESULTCODE"].ToString();
                    string StatusResponse = item["STATUSCODE"].ToString();
                    string NoOfDownloads = item["NoOfDownload"].ToString();
                    ServiceConstants.IsZENSANIAService = false;
                    return NoOfDownloads;
                }

                ServiceConstants.IsZENSANIAService = false;
                return null;
            }
            catch (Exception ex)
            {
                ServiceConstants.IsZENSANIAService = false;
                return null;
            }

        }

        /// <summary>
        /// Registers the device through /ApplicationRegistration and returns the reply's text after
        /// one untyped unwrapping. A JSON string reply comes back as its inner text, and an object
        /// reply comes back as formatted JSON. A null reply or any failure returns null.
        /// </summary>
        public static async Task<string> RegisterDevice(ApplicationRegister registerDevice)
        {
            try
            {
                // Setting to make sure connection is ZENSANIA
                ServiceConstants.IsZENSANIAService = true;

                RestApiClient apiClient = new RestApiClient();

                RequestInfo request = new RequestInfo();
                request.Endpoint = "/ApplicationRegistration";
                request.RequestBody = JSONParser.SerialiseObject(registerDevice);
                request.HttpMethod = HttpMethod.POST;
                apiClient.Timeout = TimeSpan.FromMilliseconds(30000);
                apiClient.ApiUrlBase = ServiceConstants.ZENSANIA_BASE_URL;
                var webResponse = JsonConvert.DeserializeObject((await apiClient.GetServiceResponse(request)).ToString());
                ServiceConstants.IsZENSANIAService = false;
                return webResponse.ToString();
            }
            catch (Exception ex)
            {
                ServiceConstants.IsZENSANIAService = false;
                return null;
            }
        }

        /// <summary>
        /// Edits a comment through /EditComment and returns the STATUSCODE of the first row. The
        /// reply is unwrapped twice, and its EditCommentResult field is itself JSON text holding an
        /// object with a Table array. An empty Table or any failure returns null, with the flag
        /// cleared on each path.
        /// </summary>
        public static async Task<string> EditComment(EditCommentAPIReq editCommentAPIReq)
        {
            try

            {
                // Setting to make sure connection is ZENSANIA
                ServiceConstants.IsZENSANIAService = true;

                RestApiClient apiClient = new RestApiClient();

                RequestInfo request = new RequestInfo();
                request.Endpoint = "/EditComment";
                request.RequestBody = JSONParser.SerialiseObject(editCommentAPIReq);
                request.HttpMethod = HttpMethod.POST;
                apiClient.Timeout = TimeSpan.FromMilliseconds(30000);
                apiClient.ApiUrlBase = ServiceConstants.ZENSANIA_BASE_URL;
                JToken objtest = JObject.Parse(JsonConvert.DeserializeObject(JsonConvert.DeserializeObject((await apiClient.GetServiceResponse(request)).ToString()).ToString()).ToString());
                JToken someobj = JObject.Parse(objtest["EditCommentResult"].ToString());
                foreach (var item in someobj["Table"])
                {
                    string ResultResponse = item["RESULTCODE"].ToString();
                    string StatusResponse = item["STATUSCODE"].ToString();
                    ServiceConstants.IsZENSANIAService = false;
                    return StatusResponse;
                }
                ServiceConstants.IsZENSANIAService = false;
                return null;
            }
            catch (Exception ex)
            {
                ServiceConstants.IsZENSANIAService = false;
                return null;
            }
        }

        /// <summary>
        /// Asks /ForceUpdate whether the installed version must be updated and returns the
        /// ForceUpdate value as an int. The reply is unwrapped twice, ForceUpdateResult is parsed
        /// as an object, and the loop keeps the last row's ForceUpdate. Convert.ToInt32 turns null
        /// into 0: rows [{"ForceUpdate":"1"}] give 1, and an empty Table gives 0. Non-numeric text
        /// throws, and status stays 0.
        /// </summary>
        public static async Task<int> CheckAppVersionAsync(AppUpdate model)
        {
            // status starts at 0, so a null or empty reply and every failure all return 0.
            int status = 0;
            string getAppVersionResult = null;
            string ForceUpdate = null;
            try
            {
                ServiceConstants.IsZENSANIAService = true;
                RestApiClient apiClient = new RestApiClient();

                RequestInfo request = new RequestInfo();
                request.Endpoint = "/ForceUpdate";
                request.RequestBody = JSONParser.SerialiseObject(model);
                request.HttpMethod = HttpMethod.POST;
                apiClient.Timeout = TimeSpan.FromMilliseconds(30000);
                apiClient.ApiUrlBase = ServiceConstants.ZENSANIA_BASE_URL;
                getAppVersionResult = await apiClient.GetServiceResponse(request);

                if (!string.IsNullOrEmpty(getAppVersionResult))
                {
                    JToken objtest = JObject.Parse(JsonConvert.DeserializeObject(JsonConvert.DeserializeObject(getAppVersionResult.ToString()).ToString()).ToString());
                    JToken someobj = JObject.Parse(objtest["ForceUpdateResult"].ToString());
                    foreach (var item in someobj["Table"])
                    {
                        ForceUpdate = item["ForceUpdate"].ToString();
                        string UserIf = item["UserId"].ToString();
                    }

                    status = Convert.ToInt32(ForceUpdate);
                }
            }
            catch (Exception ex)
            {
                // The flag is cleared only here, on failure; the success path returns with it
                // still set.
                ServiceConstants.IsZENSANIAService = false;
            }
            return status;
        }
    }
}
