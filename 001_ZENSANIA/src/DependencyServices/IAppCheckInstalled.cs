/*
 * Contract for acting on another app named by a package string: check presence, open, uninstall or
 * read its version.
 */
using System.Threading.Tasks;

namespace ZENSANIA.DependencyServices
{
   public interface IAppCheckInstalled
   {
        bool IsAppInstalled(string PackageName);
        void OpenApp(string PackageName);
        Task<bool> UninstallApp(string PackageName);
        string AppVersion(string PackageName);
   }
}
