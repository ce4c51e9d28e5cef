/*
 * A contract for items that track a selected state and expose a selection command.
 */
using System.Windows.Input;

namespace ZENSANIA.Controls
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
        ICommand SelectCommand { get; set; }
    }
}
