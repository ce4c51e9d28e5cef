using System.Threading.Tasks;

namespace HelpDesk.DependencyServices
{
    /// <summary>Downloads an app's package and hands it to the device's installer.</summary>
    public interface IDownloader
    {
        Task DownloadFile(string url);

        Task DownloadIndivisualFile(string url, string fileName);
    }
}
