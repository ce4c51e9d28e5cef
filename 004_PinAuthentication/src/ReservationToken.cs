/*
 * Plain holder for a single Token string, with no behaviour of its own.
 */
namespace PinAuthentication
{
    public class ReservationToken
    {
        public string Token { get; set; }
    }
}
