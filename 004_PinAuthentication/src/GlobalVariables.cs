/*
 * Holds one static Token string for the whole process. It starts empty and any code can read or
 * replace it.
 */
namespace PinAuthentication
{
    public class GlobalVariables
    {
        public static string Token = "";
    }
}
