/*
 * A popup that shows one message while work runs. It ignores background taps and consumes the back
 * button, so it stays open until code pops it.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace HelpDesk.Views
{
    public partial class LoadingPopup : PopupPage
    {
        public LoadingPopup(string errorType,string errMsg)
        {
            try
            {
                InitializeComponent();

                // Any exception while building the view is discarded, which can leave the popup
                // without its message.
                generalMsg.IsVisible = true;
                LblMsg.Text = errMsg;

            }
            catch(Exception){ }
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {

        }
    }
}
