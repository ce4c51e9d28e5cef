using FFImageLoading.Forms;
using HelpDesk.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HelpDesk.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestCallback : ContentPage
    {
        /// <summary>
        /// XAML-compiled page; the view model is not created here, so the binding context has to be
        /// set by whoever pushes this page.
        /// </summary>
        public RequestCallback()
        {
            InitializeComponent();
        }
    }
}
