/*
 * Plain data classes for the help-desk service's requests and answers, with no behaviour of their
 * own. Requests build up by inheritance: AccessParameters carries the session pair, OfficeRequest
 * adds a city and coordinates, and SupportRequest sends exactly those fields. Answers derive from
 * ServiceResponse<T>, each subclass fixing T to the list or string it returns, so every answer
 * also carries a token. DataModel keeps lists of OfficeAddress and CountryTimeZone and a
 * GoogleTimeZoneResponse.
 */
using System.Collections.Generic;

namespace HelpDesk.Model.ServiceModel
{
    /// <summary>The session every help-desk call carries.</summary>
    public class AccessParameters
    {
        public string SessionID { get; set; }
        public string Token { get; set; }
    }

    public class OfficeRequest : AccessParameters
    {
        public string City { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>
    /// Adds no fields, so a support request carries the same session, city and coordinates as an
    /// office request.
    /// </summary>
    public class SupportRequest : OfficeRequest
    {
    }

    public class OfficeAddress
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

    public class CountryTimeZone
    {
        public string TimeZoneName { get; set; }
        public string TimeZone { get; set; }
    }

    public class RegionInfo
    {
        public string RegionName { get; set; }
        public string GlobalHelpdeskno { get; set; }
        public string HelpDeskNo { get; set; }
    }

    /// <summary>The help-desk service's answers: the result in Tuple, and the token to keep.</summary>
    public class ServiceResponse<T>
    {
        public T Tuple { get; set; }
        public string Token { get; set; }
    }

    public class OfficeAddressResponse : ServiceResponse<List<OfficeAddress>>
    {
    }

    public class TimeZoneResponse : ServiceResponse<List<CountryTimeZone>>
    {
    }

    public class RegionResponse : ServiceResponse<List<RegionInfo>>
    {
    }

    /// <summary>
    /// This and EmpContactResponse return a single string as Tuple rather than a list.
    /// </summary>
    public class SupportContactResponse : ServiceResponse<string>
    {
    }

    public class EmpContactResponse : ServiceResponse<string>
    {
    }

    /// <summary>
    /// Does not derive from AccessParameters: it repeats Token and SessionID itself, and carries
    /// the date and time twice, in the chosen TimeZone and as ISTDate and ISTTime.
    /// </summary>
    public class ScheduleCallbackReq
    {
        public string IssueDetails { get; set; }
        public string ContactNo { get; set; }
        public string TimeZone { get; set; }
        public string ScheduledDate { get; set; }
        public string ScheduledTime { get; set; }
        public string Token { get; set; }
        public string SessionID { get; set; }
        public string ISTDate { get; set; }
        public string ISTTime { get; set; }
        public string RegionName { get; set; }
    }

    public class ScheduleCallbackResp
    {
        public int ErrorID { get; set; }
        public string Token { get; set; }
        public string Message { get; set; }
    }

    public class SessionDetailsResponse
    {
        public string SessionID { get; set; }
        public string Token { get; set; }
    }

    public class LogoutResp
    {
        public int ErrorID { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// The lowercase names match the fields of the Google Time Zone API's answer, where rawOffset
    /// is the offset from UTC in seconds.
    /// </summary>
    public class GoogleTimeZoneResponse
    {
        public double rawOffset { get; set; }
        public string timeZoneId { get; set; }
    }

    public class AppDetailsReqModel
    {
        public string CurrentVersion { get; set; }
        public string Device_OS { get; set; }
        public string AppName { get; set; }
    }

    /// <summary>The update check's answer: "error", or the JSON text of a ForceUpdateByAppNameResult.</summary>
    public class ForceUpdateResult
    {
        public string ForceUpdateByAppNameResult { get; set; }
    }

    /// <summary>
    /// The parsed form of ForceUpdateResult's text: a Table of rows, each holding an int
    /// ForceUpdate and an AppURL.
    /// </summary>
    public class ForceUpdateByAppNameResult
    {
        public List<ForceUpdateRow> Table { get; set; }
    }

    public class ForceUpdateRow
    {
        public int ForceUpdate { get; set; }
        public string AppURL { get; set; }
    }
}
