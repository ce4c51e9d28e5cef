/*
 * Builds a page that displays one screenshot by binding a view model to the given image; if setup
 * throws, it shows an error popup and closes it about two seconds later.
 */
using ZENSANIA.Controls;
using ZENSANIA.ViewModel;
using FFImageLoading.Forms;
using PinAuthentication.Views;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.TextAlignment;

namespace ZENSANIA.Views
{
    public partial class AppScreenshotPreview : ContentPage
    {
        public AppScreenshotPreview(ImageSource _imageSource)
        {
            try
            {
                InitializeComponent();
                // The view model gets this page's Navigation so it can navigate from the page
                // itself.
                BindingContext = new AppPreviewImagesViewModel(Navigation, _imageSource);
            }
            catch (Exception)
            {
                Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false, Center));
                // The delay's continuation runs off the UI thread, so closing the popup is sent
                // back to the main thread.
                Task.Delay(2000).ContinueWith(_ => Device.BeginInvokeOnMainThread(() => Navigation.PopPopupAsync()));
            }
        }
    }
}
