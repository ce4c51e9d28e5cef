using Xamarin.Forms;

namespace ZENSANIA.Controls
{
    /// <summary>
    /// How the app lists are laid out; the pages set it back to vertical when they rebuild the
    /// home page.
    /// </summary>
    public static class HorizontalList
    {
        public static StackOrientation ListOrientation { get; set; } = StackOrientation.Vertical;
    }
}
