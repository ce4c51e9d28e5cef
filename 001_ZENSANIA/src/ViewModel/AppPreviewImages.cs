using Xamarin.Forms;

namespace ZENSANIA.ViewModel
{
    /// <summary>
    /// One screenshot in the preview carousel.
    /// </summary>
    public class AppPreviewImages
    {
        public ImageSource image { get; set; }
    }
}
