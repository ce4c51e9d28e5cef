/*
 * A Button subclass that adds no members and behaves like Button.
 */
using Xamarin.Forms;

namespace ZENSANIA.Controls
{
    public class InstallButton:Button
	{
		public InstallButton()
		{
		}
	}
}
