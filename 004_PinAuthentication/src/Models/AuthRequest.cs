namespace PinAuthentication.Models
{
    /// <summary>
    /// Body of a sign-in service call. Each call fills only the fields it needs; empty ones are
    /// left out of the JSON.
    /// </summary>
    public class AuthRequest
    {
        public string Email { get; set; }
        public string Otp { get; set; }
        public string Pin { get; set; }
        public string NewPin { get; set; }
        public string DeviceId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string RegistrationToken { get; set; }
    }
}
