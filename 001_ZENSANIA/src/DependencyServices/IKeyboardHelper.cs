/*
 * Single-call contract for hiding the on-screen keyboard, taking no arguments and returning
 * nothing.
 */
namespace ZENSANIA.DependencyServices
{
   public interface IKeyboardHelper
   {
        void HideKeyboard();
   }
}
