/*
 * Lists comments by binding the page to a ReadAllCommentsViewModel built from the given collection
 * and this page. If setup throws, an error popup is shown and removed on the main thread after two
 * seconds.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENSANIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReadAllCommentsPage : ContentPage
    {
        public ReadAllCommentsPage(ObservableCollection<ViewModel.Comments> commentsLists)
        {
            try
            {
                InitializeComponent();
                // The collection passes straight to the view model, and the page keeps no field of
                // its own.
                BindingContext = new ViewModel.ReadAllCommentsViewModel(commentsLists, this);
            }
            catch (Exception)
            {
                Navigation.PushPopupAsync(new PinAuthentication.Views.AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false, TextAlignment.Center), true);
                Task.Delay(2000).ContinueWith(t => Device.BeginInvokeOnMainThread(() => Navigation.PopPopupAsync(true)));
            }
        }
    }
}
