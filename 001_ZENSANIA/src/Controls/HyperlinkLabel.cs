/*
 * A Label subclass that adds no members and behaves like Label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENSANIA.Controls
{
    public class HyperlinkLabel : Label
    {
        public HyperlinkLabel()
        {
        }
    }
}
