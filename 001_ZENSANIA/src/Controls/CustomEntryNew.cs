/*
 * Entry that asks its layout to re-measure it on every text change.
 */
using Xamarin.Forms;

namespace ZENSANIA.Controls
{
    public class CustomEntryNew : Entry
    {
        public CustomEntryNew()
        {
            TextChanged += (sender, e) => InvalidateMeasure();

        }
    }
}
