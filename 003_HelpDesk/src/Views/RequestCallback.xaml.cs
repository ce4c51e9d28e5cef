/*
 * Sets up a callback-request page bound to a view model built from the page's navigation and the
 * chosen time zone, and opens the date or time picker when its tap handlers fire.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HelpDesk.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestCallback : ContentPage
    {
        public RequestCallback(string selectedtimezone)
        {
            try
            {
                InitializeComponent();
                BindingContext = new RequestCallbackVM(Navigation, selectedtimezone);
                NavigationPage.SetHasNavigationBar(this, false);
            }
            catch(Exception)
            {

            }
        }

        private void datePicker_Tapped(object sender, EventArgs e)
        {
            // Focusing a Xamarin.Forms picker opens its selection dialog, so a tap elsewhere can
            // bring up the picker.
            datePicker.Focus();
        }

        private void timePicker_Tapped(object sender, EventArgs e)
        {
            timePicker.Focus();
        }
    }
}
