// Stand-in servers for the services the apps call and that cannot be had here, in one process on
// http://localhost:5080: the sign-in service (/PinAuthService), the app catalogue (/ZENSANIAService),
// the help-desk service (/HelpDeskService, /SessionService) and the time-zone API
// (/maps/api/timezone/json). Each works on in-memory state seeded from data.json.
StandIn.Servers.Build(args).Run();
