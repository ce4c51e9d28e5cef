/*
 * Shows a popup alert with one or two buttons and lets the caller await which one was pressed.
 * Show pushes the popup and awaits the shared completion source; the OK handler pops the popup and
 * completes it with true, and Cancel does the same with false. The back button and taps outside
 * the popup leave it open.
 */
using System;
using Xamarin.Forms.Xaml;

using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace HelpDesk.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomAlertPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        protected TaskCompletionSource<bool> Proccess;

        private int numberofbtn;
        private string title;
        private string msg;
        private string btnlabel;
        public CustomAlertPage(int numberofbtn, string title, string msg, string btnlabel)
        {
            InitializeComponent();
            this.numberofbtn = numberofbtn;
            this.title = title;
            this.msg = msg;
            this.btnlabel = btnlabel;
            BindingContext = new CustomAlertPageViewModel(numberofbtn, title, msg, btnlabel);
            // Any count other than 1 shows Cancel, so 0 or 2 both give two buttons.
            CancelButtonFrame.IsVisible = numberofbtn != 1;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Proccess = new TaskCompletionSource<bool>();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so the popup stays open.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        private async void AlertButton_Clicked(object sender, EventArgs e)
        {
            // The popup is removed before the result is set, so the awaiting caller resumes with
            // it already gone. Only this popup, the top one, is closed; the ones below it stay.
            await Navigation.PopPopupAsync();
            Proccess.TrySetResult(true);
        }

        private async void CancelButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            // TrySetResult returns false instead of throwing if a second tap finds the task
            // already completed.
            Proccess.TrySetResult(false);
        }

        public async Task<bool> Show()
        {
            Proccess = new TaskCompletionSource<bool>();
            await Navigation.PushPopupAsync(this);
            // The field is read after the push completes, so a source replaced by OnAppearing is
            // the one awaited.
            return await Proccess.Task;
        }
    }
}
