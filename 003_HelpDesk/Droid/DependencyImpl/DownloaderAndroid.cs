/*
 * DownloadFile names the file after the URL and passes it to DownloadIndivisualFile, which saves
 * the whole response under Downloads and opens the system installer on it.
 */
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using AndroidX.Core.Content;
using HelpDesk.DependencyServices;
using Xamarin.Forms;

namespace HelpDesk.Droid.DependencyImpl
{
    /// <summary>Downloads the app's new package into Downloads and hands it to the package installer.</summary>
    public class DownloaderAndroid : IDownloader
    {
        public Task DownloadFile(string url)
        {
            // A URL ending in "HelpDesk.apk" gives the name "HelpDesk", and the file is saved as
            // "HelpDesk.apk".
            return DownloadIndivisualFile(url, Path.GetFileNameWithoutExtension(url));
        }

        public async Task DownloadIndivisualFile(string url, string fileName)
        {
            string downloadsDir = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryDownloads);
            string file = Path.Combine(downloadsDir, fileName + ".apk");
            using (var client = new HttpClient())
            {
                // The whole response is held in memory, and any file with the same name is
                // overwritten.
                File.WriteAllBytes(file, await client.GetByteArrayAsync(url));
            }
            // The FileProvider authority must match one the app declares as
            // "<package>.fileprovider".
            var apk = FileProvider.GetUriForFile(Forms.Context, Forms.Context.ApplicationContext.PackageName + ".fileprovider", new Java.IO.File(file));
            var intent = new Intent(Intent.ActionInstallPackage);
            intent.SetData(apk);
            // The read grant lets the installer open the content URI.
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);
            Forms.Context.StartActivity(intent);
        }
    }
}
