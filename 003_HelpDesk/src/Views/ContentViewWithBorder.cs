using Xamarin.Forms;

namespace HelpDesk.Views
{
    /// <summary>A content view inside a thin border (the loading popup's frame).</summary>
    public class ContentViewWithBorder : ContentView
    {
        public ContentViewWithBorder()
        {
            Padding = 1;
            BackgroundColor = Color.LightGray;
        }
    }
}
