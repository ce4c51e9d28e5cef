// Stand-in for the Rg.Plugins.Popup package, which is not served here. Only the members that the
// apps call: PopupPage, ScaleAnimation and a real popup stack (PopupNavigation) that the screen
// stand-in (Xamarin.Forms.Platform.Android) shows above the current page.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }
}

namespace Rg.Plugins.Popup.Animations
{
    using Rg.Plugins.Popup.Enums;

    /// <summary>Holds the animation settings the XAML gives; the screen shows no animation.</summary>
    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>A page shown above the current page until it is popped.</summary>
    public class PopupPage : ContentPage
    {
        public object Animation { get; set; }

        /// <summary>Tapping outside the popup closes it when this returns true.</summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }

        /// <summary>Called by the screen when the user taps outside the popup.</summary>
        public async Task SendBackgroundClick()
        {
            if (OnBackgroundClicked() && PopupNavigation.Instance.PopupStack.Contains(this))
                await PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    /// <summary>The popup stack: the last page pushed is the one on top.</summary>
    public class PopupNavigation : IPopupNavigation
    {
        static IPopupNavigation instance = new PopupNavigation();

        readonly List<PopupPage> stack = new List<PopupPage>();

        public static IPopupNavigation Instance => instance;

        public IReadOnlyList<PopupPage> PopupStack => stack.ToList();

        public static Task PopAsync(bool animate = true) => Instance.PopAsync(animate);

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page.Parent == null)
                page.Parent = Application.Current;
            stack.Add(page);
            // As on a device, the page has appeared once the push is done.
            page.SendAppearing();
            return Task.CompletedTask;
        }

        Task IPopupNavigation.PopAsync(bool animate)
        {
            return stack.Count == 0 ? Task.CompletedTask : Remove(stack[stack.Count - 1]);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (stack.Count > 0)
                await Remove(stack[stack.Count - 1]);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true) => Remove(page);

        Task Remove(PopupPage page)
        {
            if (stack.Remove(page))
                page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
            => PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
            => PopupNavigation.Instance.PopAsync(animate);

        public static Task PopAllPopupAsync(this INavigation navigation, bool animate = true)
            => PopupNavigation.Instance.PopAllAsync(animate);
    }
}
