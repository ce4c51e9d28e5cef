using System.Text.Json;

namespace StandIn
{
    public static class Servers
    {
        public const string Url = "http://localhost:5080";

        /// <summary>The state of the servers last built.</summary>
        public static Data Current { get; private set; }

        /// <summary>The servers, not yet started; Run or StartAsync starts them.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.WebHost.UseUrls(Url);
            builder.Logging.ClearProviders();
            // Field names go out as the apps spell them.
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var data = Current = Data.Load();
            PinAuthService.Map(app.MapGroup("/PinAuthService"), data);
            Catalogue.Map(app.MapGroup("/ZENSANIAService"), data);
            HelpDeskService.Map(app, data);
            return app;
        }
    }

    /// <summary>The seed data (data.json) and the state the services change.</summary>
    public sealed class Data
    {
        public string ServiceUser { get; set; }
        public string ServicePassword { get; set; }
        public List<User> Users { get; set; } = new List<User>();
        public List<CatalogueApp> Apps { get; set; } = new List<CatalogueApp>();
        public List<Comment> Comments { get; set; } = new List<Comment>();
        public List<AppVersion> AppVersions { get; set; } = new List<AppVersion>();
        public List<Install> Installs { get; set; } = new List<Install>();
        public List<Office> Offices { get; set; } = new List<Office>();
        public List<Region> Regions { get; set; } = new List<Region>();
        public List<CountryTimeZone> TimeZones { get; set; } = new List<CountryTimeZone>();
        public List<Zone> ZoneTable { get; set; } = new List<Zone>();

        public static Data Load()
        {
            var file = Path.Combine(AppContext.BaseDirectory, "data.json");
            return JsonSerializer.Deserialize<Data>(File.ReadAllText(file));
        }
    }

    public sealed class User
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Designation { get; set; }
        public string Location { get; set; }
        public string Pin { get; set; }
        public string Phone { get; set; }
    }
}
