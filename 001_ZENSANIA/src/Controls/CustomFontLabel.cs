/*
 * A Label subclass that adds no members and behaves like Label.
 */
using Xamarin.Forms;

namespace ZENSANIA.Controls
{
    public class CustomFontLabel : Label
    {
        public CustomFontLabel()
        {
        }
    }
}
