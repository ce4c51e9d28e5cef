/*
 * A Label subclass that adds no members and behaves like Label.
 */
using Xamarin.Forms;

namespace ZENSANIA.Controls
{
    public class CustomFontLabelBold : Label
    {
        public CustomFontLabelBold()
        {
        }
    }
}
