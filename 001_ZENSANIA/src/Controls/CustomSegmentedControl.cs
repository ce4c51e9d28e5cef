/*
 * Subclass of the plugin's SegmentedControl that adds no members; its constructor does nothing.
 */
using SegmentedControl.FormsPlugin.Abstractions;
using Xamarin.Forms;

namespace ZENSANIA.Controls
{
    public class CustomSegmentedControl : SegmentedControl.FormsPlugin.Abstractions.SegmentedControl
    {
        public CustomSegmentedControl()
        {
        }
    }
}
