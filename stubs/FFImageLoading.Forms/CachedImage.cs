// Stand-in for Xamarin.FFImageLoading.Forms, which is not served here: CachedImage is a plain
// Xamarin.Forms Image that takes the caching and loading settings the apps' XAML gives it.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    public enum LoadingPriority
    {
        Lowest = int.MinValue,
        Low = -50,
        Normal = 0,
        High = 50,
        Highest = int.MaxValue,
    }

    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None,
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public LoadingPriority LoadingPriority { get; set; }
        public ImageSource LoadingPlaceholder { get; set; }
        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
        public bool BitmapOptimizations { get; set; }
        public int CacheDuration { get; set; }
        public FFImageLoading.Cache.CacheType CacheType { get; set; }
        public bool DownsampleToViewSize { get; set; }
        public bool FadeAnimationEnabled { get; set; }
        public int RetryCount { get; set; }
        public int RetryDelay { get; set; }
    }
}
