/*
 * Builds a page bound to a view model made from the comments and this page; if setup throws, it
 * shows an alert popup and closes it about two seconds later.
 */
using PinAuthentication.Views;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ZENSANIA.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

namespace ZENSANIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateApp : ContentPage
    {
        public UpdateApp(ObservableCollection<Comments> commentsLists)
        {
            try
            {
                InitializeComponent();
                BindingContext = new UpdateAppViewModel(commentsLists,this);
            }
            catch (Exception)
            {
                Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false, TextAlignment.Center), true);
                // The delay's continuation may run off the UI thread, so the popup is closed on
                // the main thread.
                Task.Delay(2000).ContinueWith(t => Device.BeginInvokeOnMainThread(() => Navigation.PopPopupAsync(true)));
            }

        }
    }
}
