/*
 * Hides the soft keyboard for the current Forms activity and then clears focus from its window, so
 * no view keeps focus and reopens the keyboard.
 */
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.App;
using Android.OS;

using Xamarin.Forms;

using ZENSANIA.DependencyServices;

namespace ZENSANIA.Droid.DependencyImpl
{
    public class DroidKeyboardHelper : IKeyboardHelper
    {
        public DroidKeyboardHelper()
        {
        }

        public void HideKeyboard()
        {
            var context = Forms.Context;
            var inputMethodManager = context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // Does nothing when the input method service is unavailable or Forms.Context is not an
            // Activity.
            if (inputMethodManager != null && context is Activity)
            {
                var activity = context as Activity;
                // With no focused view the token is null, and HideSoftInputFromWindow is still
                // called with it.
                var token = activity.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);

                activity.Window.DecorView.ClearFocus();
            }
        }
    }
}
