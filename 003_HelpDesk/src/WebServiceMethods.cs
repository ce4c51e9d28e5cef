/*
 * Static helpers for copying objects, building URLs and calling the help desk's REST services.
 * Each service method creates a new RestApiClient and RequestInfo, then sets the endpoint, the
 * HTTP method, a 30-second timeout and a base URL, and sets a JSON body where one is needed. It
 * then awaits a typed response. Four calls send the DataModel session ID and token as
 * AccessParameters; the others send a request object from the caller, the token alone, or no body.
 * Any exception is caught, and the method returns null, so callers must treat null as failure.
 */
using System;
using System.Globalization;

using System.Threading.Tasks;
using ModernHttpClient;
using System.Text;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

using HelpDesk.Model;
using HelpDesk.Model.ServiceModel;
using HelpDesk.Service.WebService;
using PinAuthentication;
using PinAuthentication.Service.CommonService;

namespace HelpDesk

{
    public static class WebServiceMethods
    {
        /// <summary>
        /// Deep copy made by a Json.NET round trip. Only what the serializer writes comes back, so
        /// ignored or unserializable members return as defaults, and a reference loop makes
        /// SerializeObject throw. ReferenceEquals gives a null check that works for any T; value
        /// types always take the serialization path.
        /// </summary>
        public static T Clone<T>(this T source)
        {
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }
            var serialized = JsonConvert.SerializeObject(source);
            return JsonConvert.DeserializeObject<T>(serialized);
        }
        /// <summary>
        /// Time of day only, as hours, minutes, seconds and ten-thousandths with no separators;
        /// 14:05:09.1234567 gives "1405091234", and the date is dropped.
        /// </summary>
        public static string GetTimestamp(DateTime value)
        {
            return value.ToString("HHmmssffff");
        }
        /// <summary>
        /// Builds "?k1=v1&amp;k2=v2" in the dictionary's enumeration order, escaping keys and
        /// values, so {a:"x y"} gives "?a=x%20y". An empty dictionary gives "?" alone, and a null
        /// value makes EscapeDataString throw.
        /// </summary>
        public static string ToQueryString(Dictionary<string, string> nvc)
        {

            StringBuilder sb = new StringBuilder("?");

            // Stops an "&" from being written before the first pair.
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
        /// <summary>
        /// Fills "{name}" placeholders with escaped values and replaces every occurrence: "/u/{id}"
        /// with {id:"a b"} gives "/u/a%20b". The key is escaped as well, so a key with a space
        /// matches "{a%20b}", not "{a b}". Placeholders with no matching key stay unchanged.
        /// </summary>
        public static string ToURLString(string BaseURL, Dictionary<string, string> nvc)
        {

            StringBuilder sb = new StringBuilder(BaseURL);

            foreach (string key in nvc.Keys)
            {
                string value = nvc[key];
                sb.Replace("{" + Uri.EscapeDataString(key) + "}", Uri.EscapeDataString(value));

            }


            return sb.ToString();
        }

        /// <summary>
        /// Replaces every occurrence of tag, without escaping item.
        /// </summary>
        public static string Replace(string URL, string tag, string item)
        {
            return URL.Replace(tag, item);
        }

        /// <summary>
        /// Unlike the other calls, the body is the token's ASCII bytes rather than
        /// AccessParameters. Non-ASCII characters become '?', and a null token throws inside the
        /// try, which makes the result null.
        /// </summary>
        public static async Task<LogoutResp> Logout()
        {
            LogoutResp response = null;

            try
            {
                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();

                var authenticationBytes = System.Text.Encoding.ASCII.GetBytes(DataModel.Token);
                requestInfo.Endpoint = "/SignOut";
                requestInfo.RequestBody = JSONParser.SerialiseObject(authenticationBytes);
                requestInfo.HttpMethod = HttpMethod.POST;

                // 30000 ms, the same 30-second limit every call here uses.
                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
                restAPIClient.ApiUrlBase = ServiceConstants.WEBSERVER_BASE_URL;

                response = await restAPIClient.GetServiceResponse<LogoutResp>(requestInfo);

            }
            catch (Exception ex)
            {

            }

            // Still null if any step above threw.
            return response;
        }

        /// <summary>
        /// Posts the current session ID and token to /GetTimeZones.
        /// </summary>
        public static async Task<TimeZoneResponse> GetTimeZones()
        {
            TimeZoneResponse response = null;

            try
            {
                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();

                requestInfo.Endpoint = "/GetTimeZones";
                requestInfo.HttpMethod = HttpMethod.POST;

                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
                restAPIClient.ApiUrlBase = ServiceConstants.WEBSERVER_BASE_URL;


                // Built at call time, so it carries whatever DataModel holds at that moment.
                AccessParameters accessParameters = new AccessParameters
                {
                    SessionID = DataModel.SessionId,
                    Token = DataModel.Token
                };
                requestInfo.RequestBody = JSONParser.SerialiseObject(accessParameters);

                response = await restAPIClient.GetServiceResponse<TimeZoneResponse>(requestInfo);

            }
            catch (Exception ex)
            {

            }

            return response;
        }

        /// <summary>
        /// Same AccessParameters request as GetTimeZones, sent to /GetRegions.
        /// </summary>
        public static async Task<RegionResponse> GetRegions()
        {
            RegionResponse response = null;

            try
            {
                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();

                requestInfo.Endpoint = "/GetRegions";
                requestInfo.HttpMethod = HttpMethod.POST;

                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
                restAPIClient.ApiUrlBase = ServiceConstants.WEBSERVER_BASE_URL;


                AccessParameters accessParameters = new AccessParameters
                {
                    SessionID = DataModel.SessionId,
                    Token = DataModel.Token
                };
                requestInfo.RequestBody = JSONParser.SerialiseObject(accessParameters);

                response = await restAPIClient.GetServiceResponse<RegionResponse>(requestInfo);

            }
            catch (Exception ex)
            {

            }

            return response;
        }

        /// <summary>
        /// The caller's object is serialized as is; no session ID or token is added to it here.
        /// </summary>
        public static async Task<SupportContactResponse> GetSupportContact(SupportRequest supportRequest)
        {
            SupportContactResponse response = null;

            try
            {
                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();

                requestInfo.Endpoint = "/GetSupportContact";
                requestInfo.HttpMethod = HttpMethod.POST;

                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
                restAPIClient.ApiUrlBase = ServiceConstants.WEBSERVER_BASE_URL;

                requestInfo.RequestBody = JSONParser.SerialiseObject(supportRequest);

                response = await restAPIClient.GetServiceResponse<SupportContactResponse>(requestInfo);

            }
            catch (Exception ex)
            {

            }

            return response;
        }

        /// <summary>
        /// Like GetSupportContact, the caller's object is the whole body.
        /// </summary>
        public static async Task<OfficeAddressResponse> GetOfficeAddress(OfficeRequest officeRequest)
        {
            OfficeAddressResponse response = null;

            try
            {
                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();

                requestInfo.Endpoint = "/GetOfficeAddress";
                requestInfo.HttpMethod = HttpMethod.POST;

                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
                restAPIClient.ApiUrlBase = ServiceConstants.WEBSERVER_BASE_URL;

                requestInfo.RequestBody = JSONParser.SerialiseObject(officeRequest);

                response = await restAPIClient.GetServiceResponse<OfficeAddressResponse>(requestInfo);

            }
            catch (Exception ex)
            {

            }

            return response;
        }

        /// <summary>
        /// Returns the same response type as GetOfficeAddress, but sends only the session ID and
        /// token instead of an OfficeRequest.
        /// </summary>
        public static async Task<OfficeAddressResponse> GetAllOfficeAddress()
        {
            OfficeAddressResponse response = null;

            try
            {
                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();

                requestInfo.Endpoint = "/GetAllOfficeAddress";
                requestInfo.HttpMethod = HttpMethod.POST;

                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
                restAPIClient.ApiUrlBase = ServiceConstants.WEBSERVER_BASE_URL;

                AccessParameters accessParameters = new AccessParameters
                {
                    SessionID = DataModel.SessionId,
                    Token = DataModel.Token
                };
                requestInfo.RequestBody = JSONParser.SerialiseObject(accessParameters);

                response = await restAPIClient.GetServiceResponse<OfficeAddressResponse>(requestInfo);

            }
            catch (Exception ex)
            {

            }

            return response;
        }

        /// <summary>
        /// The caller's callback request is the whole body; the method adds nothing to it.
        /// </summary>
        public static async Task<ScheduleCallbackResp> SubmitCallbackDetails(ScheduleCallbackReq scheduleCallbackReq)
        {
            ScheduleCallbackResp response = null;

            try
            {
                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();

                requestInfo.Endpoint = "/SubmitScheduledCallback";
                requestInfo.HttpMethod = HttpMethod.POST;

                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
                restAPIClient.ApiUrlBase = ServiceConstants.WEBSERVER_BASE_URL;

                requestInfo.RequestBody = JSONParser.SerialiseObject(scheduleCallbackReq);

                response = await restAPIClient.GetServiceResponse<ScheduleCallbackResp>(requestInfo);

            }
            catch (Exception ex)
            {

            }

            return response;
        }

        /// <summary>
        /// Uses SESSION_BASE_URL, and the body is the token serialized on its own, so it does not
        /// read DataModel.SessionId.
        /// </summary>
        public static async Task<SessionDetailsResponse> GenerateSession()
        {
            SessionDetailsResponse response = null;

            try
            {
                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();

                requestInfo.Endpoint = "/GenerateSession";
                requestInfo.HttpMethod = HttpMethod.POST;

                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
                restAPIClient.ApiUrlBase = ServiceConstants.SESSION_BASE_URL;
                requestInfo.RequestBody = JSONParser.SerialiseObject(DataModel.Token);

                response = await restAPIClient.GetServiceResponse<SessionDetailsResponse>(requestInfo);

            }
            catch (Exception ex)
            {

            }

            return response;
        }

        public static async Task<GoogleTimeZoneResponse> GetTimeZoneFromLocation()
        {
            GoogleTimeZoneResponse response = null;
            // Turned off for this call only; the finally block turns it back on.
            DataModel.IsSSLRequired = false;
            try
            {

                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();
                string GoogleMapKey = "";

                // The key is chosen by the runtime platform and appended to the query without
                // escaping.
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                {
                    GoogleMapKey = "YOUR_GOOGLE_MAPS_API_KEY";
                }
                else
                {
                    GoogleMapKey = "YOUR_GOOGLE_MAPS_API_KEY";
                }

                // Time-of-day digits from GetTimestamp, so the same moment on different days gives
                // the same value.
                var timestamp = GetTimestamp(DateTime.Now);
                // InvariantCulture keeps "." as the decimal separator, so a comma locale cannot break
                // the "lat,lng" pair.
                restAPIClient.ApiUrlBase = ServiceConstants.TIME_ZONE_BASE_URL;
                requestInfo.Endpoint = "/maps/api/timezone/json?location=" + DataModel.Latitude.ToString(CultureInfo.InvariantCulture) + "," + DataModel.Longitude.ToString(CultureInfo.InvariantCulture) + "&timestamp=" + timestamp + "&key=" + GoogleMapKey;
                // GET with no body: every parameter travels in the query string, and the base URL
                // is the time-zone service rather than the app's own server.
                requestInfo.HttpMethod = HttpMethod.GET;

                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);

                response = await restAPIClient.GetServiceResponse<GoogleTimeZoneResponse>(requestInfo);

            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Always sets true, even if the flag was already false before the call.
                DataModel.IsSSLRequired = true;
            }

            return response;
        }

        /// <summary>
        /// Posts the session ID and token to /GetEmployeeContact.
        /// </summary>
        public static async Task<EmpContactResponse> GetEmployeeContact()
        {
            EmpContactResponse response = null;

            try
            {
                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();

                requestInfo.Endpoint = "/GetEmployeeContact";
                requestInfo.HttpMethod = HttpMethod.POST;

                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
                restAPIClient.ApiUrlBase = ServiceConstants.WEBSERVER_BASE_URL;

                AccessParameters accessParameters = new AccessParameters
                {
                    SessionID = DataModel.SessionId,
                    Token = DataModel.Token
                };
                requestInfo.RequestBody = JSONParser.SerialiseObject(accessParameters);

                response = await restAPIClient.GetServiceResponse<EmpContactResponse>(requestInfo);

            }
            catch (Exception ex)
            {

            }

            return response;
        }
        /// <summary>
        /// Calls GetForceUdateResponse on the ZENSANIA_BASE_URL_Prod base. On failure it reports
        /// the exception to App Center Crashes with no extra properties.
        /// </summary>
        public static async Task<ForceUpdateResult> CheckAppVersionAsyncold(AppDetailsReqModel model)
        {
            ForceUpdateResult response = null;

            try
            {
                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();

                requestInfo.Endpoint = "/ForceUpdateByAppName";
                requestInfo.RequestBody = JSONParser.SerialiseObject(model);
                requestInfo.HttpMethod = HttpMethod.POST;

                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
                restAPIClient.ApiUrlBase = ServiceConstants.ZENSANIA_BASE_URL_Prod;

                response = await restAPIClient.GetForceUdateResponse<ForceUpdateResult>(requestInfo);

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
                // Always null here, because the only assignment is the awaited call, which either
                // threw or was never reached.
                return response;
            }

            return response;
        }

        /// <summary>
        /// Sends the same request as CheckAppVersionAsyncold; setting the body after the client
        /// settings changes nothing because nothing is sent before the await. Unlike that method,
        /// it reports no error to Crashes.
        /// </summary>
        public static async Task<ForceUpdateResult> CheckAppVersionAsync(AppDetailsReqModel model)
        {
            ForceUpdateResult response = null;

            try
            {
                RestApiClient restAPIClient = new RestApiClient();
                RequestInfo requestInfo = new RequestInfo();

                requestInfo.Endpoint = "/ForceUpdateByAppName";
                requestInfo.HttpMethod = HttpMethod.POST;

                restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
                restAPIClient.ApiUrlBase = ServiceConstants.ZENSANIA_BASE_URL_Prod;
                requestInfo.RequestBody = JSONParser.SerialiseObject(model);

                response = await restAPIClient.GetForceUdateResponse<ForceUpdateResult>(requestInfo);

            }
            catch (Exception ex)
            {
                return response;
            }

            return response;
        }
    }
}
