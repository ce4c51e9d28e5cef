/*
 * Shows a popup with a header and two content labels set from the constructor, and raises one
 * shared ActionEvent when either button is tapped, passing the tapped sender and event args
 * through unchanged.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PinAuthentication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginAlertPopup : Rg.Plugins.Popup.Pages.PopupPage
    {

        public LoginAlertPopup(string headerText, string contentText, string ContentText_new)
        {
            // Must run first, because the named labels used below are created by it.
            InitializeComponent();

            HeaderText.Text = headerText;
            ContentText.Text = contentText;
            ContentText1.Text = ContentText_new;

        }


        public event EventHandler ActionEvent;



        private void NoButton_Tapped(object sender, EventArgs e)
        {
            if (ActionEvent != null)
            {
                ActionEvent(sender, e);
            }
        }
        private void YesButton_Tapped(object sender, EventArgs e)
        {
            if (ActionEvent != null)
            {
                ActionEvent(sender, e);
            }
        }
        /// <summary>
        /// Returning false keeps the popup open when the background is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {

            return false;
        }

    }
}
