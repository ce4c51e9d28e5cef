/*
 * Shared response fields: a numeric status code, a Success string with TRUE and FALSE constants
 * defined beside it, and the HTTP status.
 */
using System.Net;

namespace ZENSANIA.Model.ServiceModel
{
    public class BaseResponse
    {
        public const string SuccessCode = "TRUE";
        public const string FailedCode = "FALSE";
        public int StatusCode { get; set; }
        
        public string Success { get; set; }

        public HttpStatusCode HttpStatusCode { get; set; }
    }
}
