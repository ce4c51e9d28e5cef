using System;
using System.Threading.Tasks;
using PinAuthentication.Models;
using PinAuthentication.Service.CommonService;

namespace PinAuthentication.Service.WebService
{
    /// <summary>
    /// The sign-in service calls. Each gives the service's LoginDetails (Status 1 on success, with
    /// the token where the call issues one), or null when the service cannot be reached.
    /// </summary>
    public static class AuthWebService
    {
        /// <summary>
        /// Starts a registration: the service sends a one-time code to the address.
        /// </summary>
        public static Task<LoginDetails> RegisterEmail(string email)
        {
            return Call("/RegisterEmail", new AuthRequest { Email = email });
        }

        /// <summary>
        /// Checks the one-time code; the token it gives allows SetPin for that address.
        /// </summary>
        public static Task<LoginDetails> VerifyOtp(string email, string otp)
        {
            return Call("/VerifyOtp", new AuthRequest { Email = email, Otp = otp });
        }

        public static Task<LoginDetails> SetPin(string email, string registrationToken, string pin)
        {
            return Call("/SetPin", new AuthRequest { Email = email, RegistrationToken = registrationToken, Pin = pin, DeviceId = PinDataModel.DeviceId });
        }

        public static Task<LoginDetails> PinLogin(string email, string pin)
        {
            return Call("/PinLogin", new AuthRequest { Email = email, Pin = pin, DeviceId = PinDataModel.DeviceId });
        }

        public static Task<LoginDetails> Login(string userName, string password)
        {
            return Call("/Login", new AuthRequest { UserName = userName, Password = password, DeviceId = PinDataModel.DeviceId });
        }

        public static Task<LoginDetails> ChangePin(string email, string pin, string newPin)
        {
            return Call("/ChangePin", new AuthRequest { Email = email, Pin = pin, NewPin = newPin });
        }

        static Task<LoginDetails> Call(string endpoint, AuthRequest request)
        {
            RestApiClient restAPIClient = new RestApiClient();
            RequestInfo requestInfo = new RequestInfo();
            requestInfo.Endpoint = endpoint;
            requestInfo.HttpMethod = HttpMethod.POST;
            requestInfo.RequestBody = JSONParser.SerialiseObject(request);
            restAPIClient.Timeout = TimeSpan.FromMilliseconds(30000);
            restAPIClient.ApiUrlBase = Config.PIN_AUTH_BASE_URL;
            return restAPIClient.GetServiceResponse<LoginDetails>(requestInfo);
        }
    }
}
