/*
 * Popup contract that offers the outcome both as a Task<bool> and through an Action<bool>
 * callback.
 */
using System;
using System.Threading.Tasks;

namespace ZENSANIA.DependencyServices
{
    public interface IPopup
    {
        Task<bool> ShowPopup(string title, string msg,string ok, Action<bool> actionm);
    }
}
