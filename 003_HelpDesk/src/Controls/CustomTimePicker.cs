using Xamarin.Forms;

namespace HelpDesk.Controls
{
    /// <summary>The callback form's time picker.</summary>
    public class CustomTimePicker : TimePicker
    {
    }
}
