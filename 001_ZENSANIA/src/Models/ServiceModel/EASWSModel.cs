/*
 * Request and response shapes that Newtonsoft.Json converts to and from JSON for the service:
 * landing page, app details, ratings, search, comments, logout, app updates and device
 * registration. Requests that wrap a nested object (landing page, logout, delete and edit comment,
 * update) create that object in their constructors, so callers can set its fields at once.
 * Responses named Table, Table1 and so on mirror numbered result sets. Where no JsonProperty is
 * given, the member name is the JSON key, so renaming a member changes what is written.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ZENSANIA.Models.ServiceModel
{
    class EASWSModel
    {
        public EASWSModel()
        {
        }
    }

    public class AppUpdate
    {
        public int UserId { get; set; }
        public string CurrentVersion { get; set; }
        public string Device_OS { get; set; }
    }
    /// <summary>
    /// Public fields are serialized like properties; appName starts as "" rather than null.
    /// </summary>
    public class LandingPageReq
    {
        public mobileAttributes mobileAttributes;
        public string appName;
        public LandingPageReq()
        {
            mobileAttributes = new mobileAttributes();
            appName = "";
        }
    }
    /// <summary>
    /// Device and session values sent with a landing-page request; SessionID and TokenID are
    /// strings here, while BaseInfo carries SessionID as an int.
    /// </summary>
    public class mobileAttributes
    {
        public int UserId { get; set; }
        public string DeviceType { get; set; }
        public string DeviceOS { get; set; }
        public int UserDesignation { get; set; }
        public int PageNo { get; set; }
        public string SessionID { get; set; }
        public string TokenID { get; set; }
    }
    public class AppName
    {
        public AppName()
        {
        }
    }
    /// <summary>
    /// Outer wrapper: the JSON object has an AppLandingPageResult key whose Table holds the Apps
    /// list.
    /// </summary>
    public class RootObject
    {
        public AppLandingPageResult AppLandingPageResult { get; set; }
    }

    public class AppLandingPageResult
    {
        public IList<Apps> Table { get; set; }
    }

    /// <summary>
    /// Groups a titled list of Apps with an AppStatus value.
    /// </summary>
    public class AppListData
    {
        public AppStatus AppPresentStatus { get; set; }
        public string Title { get; set; }
        public List<Apps> AppList { get; set; }
    }

    public class AppDetailsReq
    {
        public int AppId { get; set; }
        public string DeviceOS { get; set; }
        public string DeviceType { get; set; }
        public int UserId { get; set; }
        public string AppInstalledStatus { get; set; }
    }

    public class RatingGraphDetailsReq
    {
        public int App_Id { get; set; }
        public string Device_OS { get; set; }
    }

    /// <summary>
    /// UserCurrentAppVersion, UserAppStatus and lastUpdated are typed object, so any JSON value,
    /// including null, deserializes into them without a type error.
    /// </summary>
    public class AppDetailFullInfo
    {
        public int AppID { get; set; }
        public int AppDetailsID { get; set; }
        public string AppTittle { get; set; }
        public string App_Logo { get; set; }
        public string AppKeyfeatures { get; set; }
        public string AboutApp { get; set; }
        public string AppSize { get; set; }
        public string AppCurrentVersion { get; set; }
        public object UserCurrentAppVersion { get; set; }
        public string AppUrl { get; set; }
        public string AppOS { get; set; }
        public int TotalReviews { get; set; }
        public double AppRating { get; set; }
        public object UserAppStatus { get; set; }
        public string AppDevelopers { get; set; }
        public string Designation { get; set; }
        public int NoOfDownload { get; set; }
        public string DeveloperEmailID { get; set; }
        public object lastUpdated { get; set; }
        public string Instruction { get; set; }
    }

    /// <summary>
    /// Pairs a rating value with the number of users who gave it.
    /// </summary>
    public class AppDetailRatingComments
    {
        public int UserAppRatings { get; set; }
        public int UsersCount { get; set; }
    }

    public class AppDetailImageScreenShots
    {
        public int ImageID { get; set; }
        public string ImageURL { get; set; }
    }

    public class AppDetailComments
    {
        public int Comment_ID { get; set; }
        public string Comment_Description { get; set; }
        public string Name { get; set; }
        public string Created_On { get; set; }
        public string User_AppRating { get; set; }
    }
    public class DownloadInstruction
    {
        /// <summary>
        /// The attribute names match the property names, so the JSON keys stay fixed even if the
        /// properties are renamed.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("InstNum")]
        public long InstNum { get; set; }

        [Newtonsoft.Json.JsonProperty("Inststring")]
        public string Inststring { get; set; }
    }

    /// <summary>
    /// Table through Table3 receive the result sets in order: full info, rating counts, screenshots
    /// and comments. The constructor creates all five lists, so a response that lacks one of these
    /// sets leaves an empty list rather than null.
    /// </summary>
    public class AppDetailpage
    {
        public List<AppDetailFullInfo> Table;
        public List<AppDetailRatingComments> Table1;
        public List<AppDetailImageScreenShots> Table2;
        public List<AppDetailComments> Table3;
        public List<DownloadInstruction> DownloadInstruction { get; set; }
        public  AppDetailpage()
        {
            this.Table = new List<AppDetailFullInfo>();
            this.Table1 = new List<AppDetailRatingComments>();
            this.Table2 = new List<AppDetailImageScreenShots>();
            this.Table3 = new List<AppDetailComments>();
            this.DownloadInstruction = new List<DownloadInstruction>();
        }
    }

    /// <summary>
    /// The average and each rating's percentage arrive as strings, not numbers.
    /// </summary>
    public class AppRatingDetail
    {
        public IList<UserRatingPercentage> UserRatingPercentage { get; set; }
        public string AverageRating { get; set; }
    }

    public class UserRatingPercentage
    {
        public string UserAppRatings { get; set; }
        public string RatePercentage { get; set; }
    }


    public class SearchAppResult
    {
        public IList<MobileSearchApplicationResult> Table { get; set; }
    }

    /// <summary>
    /// ImageLogo and App_Logo hold Xamarin.Forms ImageSource values, which ties this model to
    /// Xamarin.Forms.
    /// </summary>
    public class MobileSearchApplicationResult
    {
        public int App_DetailsID { get; set; }
        public int App_ID { get; set; }
        public string App_OS { get; set; }
        public string App_Title { get; set; }
        public ImageSource ImageLogo { get; set; }
        public string App_Description { get; set; }
        public string App_KeyFeatures { get; set; }
        public string App_CurrentVersion { get; set; }
        public string Package_Name { get; set; }
        public bool UpdatedPushNotification { get; set; }
        public ImageSource App_Logo { get; set; }
    }


    public class AppLogOut
    {
        public string AppLogOutResult { get; set; }
    }

    /// <summary>
    /// This Table sits in ZENSANIA.Models.ServiceModel, and a different Table sits in
    /// ZENSANIA.Model.ServiceModel. A file that imports both namespaces must qualify the name.
    /// </summary>
    public class Table
    {
        /// <summary>
        /// Single column of the logout result; AppLogoutResultTable refers to this class because it
        /// sits in the same namespace.
        /// </summary>
        public string Column1 { get; set; }
    }

    public class AppLogoutResultTable
    {
        public IList<Table> Table { get; set; }
    }

    /// <summary>
    /// NTLoginId starts as "" and baseInfo is created up front, so both are present when the
    /// request is serialized.
    /// </summary>
    public class AppLogoutReq
    {
        public BaseInfo baseInfo;
        public string NTLoginId;
        public AppLogoutReq()
        {
            baseInfo = new BaseInfo();
            NTLoginId = "";
        }
    }
    /// <summary>
    /// SessionID is an int here, while LoginDateTime and IsSignOut are strings.
    /// </summary>
    public class BaseInfo
    {
        public int SessionID { get; set; }
        public string TokenID { get; set; }
        public int TimeOutInterval { get; set; }
        public string LoginDateTime { get; set; }
        public string IsSignOut { get; set; }
    }

    public class CommentsSend
    {
        public int UserId { get; set; }
        public int AppDetailsId { get; set; }
        public string Comment { get; set; }
        public string UserRating { get; set; }
    }

    public class CommentsSendResult
    {
        public CommentsResult[] Table { get; set; }
    }

    public class CommentsResult
    {
        /// <summary>
        /// The attribute sets the key written on output; when reading, Newtonsoft also matches keys
        /// without regard to case.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("RESULTCODE")]
        public long Resultcode { get; set; }

        [Newtonsoft.Json.JsonProperty("STATUSCODE")]
        public string Statuscode { get; set; }
    }

    public class AppReview
    {
        public string DeviceOS { get; set; }
        public int AppId { get; set; }
        public int CommentId { get; set; }
    }

    public class DeleteCommentsReq
    {
        public AppReview appReview { get; set; }
        public string NTLoginID { get; set; }
        public DeleteCommentsReq()
        {
            appReview = new AppReview();
            NTLoginID = "";
        }
    }

    public class DeleteCommentresult
    {
        /// <summary>
        /// The C# name Counties can change freely, but the attribute string must keep matching the
        /// service's DeleteAppCommentResult key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("DeleteAppCommentResult")]
        public DeleteCommentResultStatus[] Counties { get; set; }
    }

    public class DeleteCommentResultStatus
    {
        /// <summary>
        /// RESULTCODE is an int here, while CommentsResult uses long for the same key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("RESULTCODE")]
        public int RESULTCODE { get; set; }

        [Newtonsoft.Json.JsonProperty("STATUSCODE")]
        public string STATUSCODE { get; set; }
    }

    public class SearchAppsReq
    {
        public string SearchApp { get; set; }
        public string AppOS { get; set; }
    }

    /// <summary>
    /// appBase is created in the constructor; appVersionStatus is left at its default of false.
    /// </summary>
    public class UpdateUserApp
    {
        public AppBase appBase;
        public bool appVersionStatus;
        public UpdateUserApp()
        {
            appBase = new AppBase();
        }
    }
    /// <summary>
    /// Every value is a string, including UserId and AppId, unlike other requests that send them as
    /// ints.
    /// </summary>
    public class AppBase
    {
        public string UserId { get; set; }
        public string AppId { get; set; }
        public string AppCurrentVersion { get; set; }
        public string AppStatus { get; set; }
        public string AppRequest { get; set; }
        public string DeviceOS { get; set; }
        public string DeviceType { get; set; }
    }

    /// <summary>
    /// The lower-camel property names go out as the JSON keys exactly as written.
    /// </summary>
    public class ApplicationRegister
    {
        public string ntLoginID { get; set; }
        public string deviceID { get; set; }
        public string devicePlatform { get; set; }
        public string deviceRegistrationToken { get; set; }
    }

    /// <summary>
    /// InstallStstus and NoofDownload keep those spellings as keys; NoofDownload is a string here,
    /// while AppDetailFullInfo.NoOfDownload is an int.
    /// </summary>
    public class AppUpdateStatus
    {
        public int ID { get; set; }
        public string InstallStstus { get; set; }
        public int AppID { get; set; }
        public string UserID { get; set; }
        public string AppCurrentVersion { get; set; }
        public bool UpdatedPushNotification { get; set; }
        public string NoofDownload { get; set; }
        public string AppURL { get; set; }
        public string AppTitle { get; set; }
        public bool IsStartDownload { get; set; }
    }

    /// <summary>
    /// Wraps the edit under an appReview key; the constructor creates it so callers set its fields
    /// at once.
    /// </summary>
    public class EditCommentAPIReq
    {
        public EditCommentReq appReview;
        public EditCommentAPIReq()
        {
            appReview = new EditCommentReq();
        }
    }

    public class EditCommentReq
    {
        public int UserId { get; set; }
        public int CommentId { get; set; }
        public int AppId { get; set; }
        public string Comment { get; set; }
        public string DeviceOS { get; set; }
        /// <summary>
        /// UserRating is an int here, while CommentsSend sends UserRating as a string.
        /// </summary>
        public int UserRating { get; set; }
    }
}
