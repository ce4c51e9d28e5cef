/*
 * Shows a modal popup whose heading, image and two text lines are bound through
 * AlertPopupViewModel, with an optional button. With page 0 the button only closes the popup; with
 * any other page it closes the popup and then calls NavigateAuthPage.NavigateTo with that number.
 * Back-button presses and background taps do not close it, so while the button is shown it is the
 * user's way out.
 */
using System;
using PinAuthentication.Service.CommonService;
using PinAuthentication.Service.NavigationService;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HelpDesk.Views

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPopup : Rg.Plugins.Popup.Pages.PopupPage
  {
        public AlertPopup(string heading, string imageName, string content1, string content2, string buttonText = "OK", int page = 0, bool isButtonVisible = true)
        {
            InitializeComponent();
            // Must follow InitializeComponent, because AlertButton and ButtonFrame come from the
            // loaded XAML.
            RegisterClick(buttonText, page, isButtonVisible);
            BindingContext = new AlertPopupViewModel(heading, imageName, content1, content2);
        }

        private async void RegisterClick(string buttonText, int page, bool isButtonVisible)
        {
            if(isButtonVisible)
            {
                
                AlertButton.Text = buttonText;
                if (page == 0) {
                    AlertButton.Clicked += async (a, b) => {

                        await PopupNavigation.PopAsync(true);
                        return;
                    };
                }
                else {
                    AlertButton.Clicked += async (a, b) =>{

                        await PopupNavigation.PopAsync(true);
                        // Navigation waits until the popup has been popped, so the target page is
                        // not opened underneath a popup that is still showing.
                        NavigateAuthPage.NavigateTo(page);
                        return;
                    };
                }
                }
            else
            {
                // Hiding the frame hides the button with it, and no click handler is attached in
                // this branch.
                ButtonFrame.IsVisible = false;
            }
        }
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
}
