using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace StandIn
{
    /// <summary>
    /// Stand-in for the sign-in service (no real identity provider): it keeps the users, their
    /// PINs and the tokens it issues. A one-time code is printed on this console instead of being
    /// mailed. Every answer is {Status, Token}: Status 1 on success.
    /// </summary>
    public static class PinAuthService
    {
        public sealed record AuthRequest(string Email, string Otp, string Pin, string NewPin, string DeviceId,
            string UserName, string Password, string RegistrationToken);

        public sealed record LoginDetails(int Status, string Token = null);

        static readonly object gate = new object();
        static readonly Dictionary<string, string> codes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> registrations = new Dictionary<string, string>();
        static readonly Dictionary<string, User> tokens = new Dictionary<string, User>();

        /// <summary>The user a live token was issued to, or null.</summary>
        public static User UserOf(string token)
        {
            lock (gate)
                return token != null && tokens.TryGetValue(token, out var user) ? user : null;
        }

        /// <summary>Ends a token, as a logout does.</summary>
        public static void End(string token)
        {
            lock (gate)
                tokens.Remove(token);
        }

        public static void Map(RouteGroupBuilder group, Data data)
        {
            var failed = new LoginDetails(0);

            group.MapPost("/RegisterEmail", (AuthRequest r) =>
            {
                if (r.Email == null || !Regex.IsMatch(r.Email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                    return failed;
                var code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                lock (gate)
                    codes[r.Email] = code;
                Console.WriteLine($"[PinAuthService] one-time code for {r.Email}: {code}");
                return new LoginDetails(1);
            });

            group.MapPost("/VerifyOtp", (AuthRequest r) =>
            {
                lock (gate)
                {
                    if (r.Email == null || !codes.TryGetValue(r.Email, out var code) || code != r.Otp)
                        return failed;
                    codes.Remove(r.Email);
                    var token = NewToken();
                    registrations[token] = r.Email;
                    return new LoginDetails(1, token);
                }
            });

            group.MapPost("/SetPin", (AuthRequest r) =>
            {
                lock (gate)
                {
                    if (r.RegistrationToken == null || !registrations.TryGetValue(r.RegistrationToken, out var email)
                        || !string.Equals(email, r.Email, StringComparison.OrdinalIgnoreCase) || !IsPin(r.Pin))
                        return failed;
                    registrations.Remove(r.RegistrationToken);
                    var user = ByEmail(data, email);
                    if (user == null)
                    {
                        user = new User { Id = data.Users.Max(u => u.Id) + 1, Email = email, FirstName = email.Split('@')[0], LastName = "", Designation = "1", Location = "" };
                        data.Users.Add(user);
                    }
                    user.Pin = r.Pin;
                    return new LoginDetails(1);
                }
            });

            group.MapPost("/PinLogin", (AuthRequest r) =>
            {
                lock (gate)
                {
                    var user = ByEmail(data, r.Email);
                    return user != null && user.Pin != null && user.Pin == r.Pin ? Issue(user) : failed;
                }
            });

            group.MapPost("/Login", (AuthRequest r) =>
            {
                lock (gate)
                {
                    var user = data.Users.FirstOrDefault(u => u.UserName != null && string.Equals(u.UserName, r.UserName, StringComparison.OrdinalIgnoreCase));
                    return user != null && user.Password == r.Password ? Issue(user) : failed;
                }
            });

            group.MapPost("/ChangePin", (AuthRequest r) =>
            {
                lock (gate)
                {
                    var user = ByEmail(data, r.Email);
                    if (user == null || user.Pin == null || user.Pin != r.Pin || !IsPin(r.NewPin))
                        return failed;
                    user.Pin = r.NewPin;
                    return new LoginDetails(1);
                }
            });
        }

        static User ByEmail(Data data, string email) =>
            data.Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

        static bool IsPin(string pin) => pin != null && Regex.IsMatch(pin, "^[0-9]{4}$");

        static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16));

        static LoginDetails Issue(User user)
        {
            var token = NewToken();
            tokens[token] = user;
            return new LoginDetails(1, token);
        }
    }
}
