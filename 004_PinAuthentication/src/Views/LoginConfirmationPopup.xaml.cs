using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PinAuthentication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginConfirmationPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public LoginConfirmationPopup(string title, string message)
        {
            InitializeComponent();
            HeaderText.Text = title;
            ContentText.Text = message;
        }

        /// <summary>
        /// Raised for LOGIN and CANCEL alike; the sender is the tapped Frame, whose Button text
        /// tells them apart. The popup does not close itself.
        /// </summary>
        public event EventHandler ActionEvent;

        private void Button_Tapped(object sender, EventArgs e)
        {
            ActionEvent?.Invoke(sender, e);
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
}
