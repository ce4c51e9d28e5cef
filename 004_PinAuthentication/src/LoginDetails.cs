/*
 * Plain holder for an integer Status and a string Token, with no logic.
 */
namespace PinAuthentication
{
    public class LoginDetails
    {
        public int Status { get; set; }
        public string Token { get; set; }
    }
}
