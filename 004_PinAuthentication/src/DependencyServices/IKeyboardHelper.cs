/*
 * Declares one operation, HideKeyboard, for dismissing the on-screen keyboard.
 */
namespace PinAuthentication.DependencyServices
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
