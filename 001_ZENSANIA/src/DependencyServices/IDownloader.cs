/*
 * Download contract keyed by URL, target folder and integer ID, plus a URL-only overload. Each
 * Task carries no value, so outcomes and progress reach callers through the two events.
 */
using ZENSANIA.DependencyImpl;
using System;
using System.Threading.Tasks;

namespace ZENSANIA.DependencyServices
{
    public interface IDownloader
    {
        Task DownloadFile(string url, string folder,int ID);
        Task DownloadIndivisualFile(string url, string folder, int ID);
        Task DownloadFile_new(string url, string folder, int ID);
        Task DownloadFile(string url);
     
        /// <summary>
        /// Takes no ID, so it cannot single out one of several downloads.
        /// </summary>
        void CancelDownload();

        event EventHandler<DownloadEventArgs> OnFileDownloaded;
        event EventHandler<DownloadProgressEventArgs> OnFileDownloadProgress;
    }
}
