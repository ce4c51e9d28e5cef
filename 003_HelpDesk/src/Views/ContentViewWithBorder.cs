using Xamarin.Forms;

namespace HelpDesk.Views
{
    /// <summary>A content view drawn inside a rounded border.</summary>
    public class ContentViewWithBorder : ContentView
    {
        public ContentViewWithBorder()
        {
            Padding = 1;
            BackgroundColor = Color.LightGray;
        }
    }
}
