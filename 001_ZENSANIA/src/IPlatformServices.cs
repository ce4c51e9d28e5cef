/*
 * A contract for platform queries and app handling: version and name, installing, opening files,
 * downloading and installing with user details, and checking installed packages.
 */
namespace ZENSANIA
{
    public interface IPlatformServices
    {
        string GetPlatformVersion();
        string GetPlatformName();
        void InstallApp(string appPath);
        bool OpenFile(string filePath);
        bool DownloadAndInstallApp(string fileURL,string token, string id,string userName,string role,string fullName,string country);
        bool IsAppInstalled(string appPackageName);
    }
}
