using Xamarin.Forms;

namespace HelpDesk.Controls
{
    /// <summary>The callback form's editor for the problem text.</summary>
    public class CustomEditor : Editor
    {
    }
}
