/*
 * Shows a popup with caller-supplied header and body text, and forwards a tap on either button to
 * one shared event.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENSANIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteConfirmationPopUp : PopupPage
    {
        public DeleteConfirmationPopUp(string headerText, string contentText)
        {
            InitializeComponent();

            // The named labels exist only after InitializeComponent has loaded the XAML.
            HeaderText.Text = headerText;
            ContentText.Text = contentText;
        }

        /// <summary>
        ///  Defines the method to be called when the event is raised.
        /// </summary>
        public event EventHandler ActionEvent;

        /// <summary>
        /// Both buttons raise the same ActionEvent, so a subscriber must tell No from Yes by the
        /// sender it receives.
        /// </summary>
        void NoButton_Tapped(object sender, EventArgs e)
        {
            if (ActionEvent != null)
            {
                ActionEvent(sender, e);
            }
        }

        void YesButton_Tapped(object sender, EventArgs e)
        {
            if (ActionEvent != null)
            {
                ActionEvent(sender, e);
            }
        }

        /// <summary>
        /// Returning false keeps the popup open when the area outside it is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
}
