using System.IO;

namespace PinAuthentication.Providers
{
    /// <summary>
    /// File access for the web clients' file downloads and uploads.
    /// </summary>
    public static class FileHelper
    {
        public static void WriteAllBytes(string path, byte[] bytes)
        {
            File.WriteAllBytes(path, bytes);
        }

        public static Stream FileStreamOpen(string path)
        {
            return File.OpenRead(path);
        }
    }
}
