using Xamarin.Forms;

namespace HelpDesk.BehaviorBase
{
    /// <summary>
    /// The behaviour the callback form attaches to its problem-text editor: it follows the
    /// editor's binding context (BehaviorBase); nothing in the app asks more of it.
    /// </summary>
    public class EditorBehavior : BehaviorBase<Editor>
    {
    }
}
