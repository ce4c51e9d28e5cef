// Stand-in for Xamarin.FFImageLoading.Transformations, which is not served here: the rounded
// corners the XAML asks for are kept as settings; the text screen draws no image.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public enum CornerTransformType
    {
        TopLeftRounded,
        TopRightRounded,
        BottomLeftRounded,
        BottomRightRounded,
        AllRounded,
    }

    public class CornersTransformation : ITransformation
    {
        public CornerTransformType CornersTransformType { get; set; }
        public double TopLeftCornerSize { get; set; }
        public double TopRightCornerSize { get; set; }
        public double BottomRightCornerSize { get; set; }
        public double BottomLeftCornerSize { get; set; }
    }
}
