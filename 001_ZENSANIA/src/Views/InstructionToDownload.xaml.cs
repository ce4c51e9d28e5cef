/*
 * Shows a popup with a heading, an image and instruction text, plus an optional action button. The
 * constructor loads the XAML, wires the button and then binds a DownloadInstructionPopupViewModel
 * built from the text arguments. When page is 0, a button press closes the popup and raises
 * ActionEvent. Any other page value closes the popup and navigates through NavigateAuthPage
 * instead.
 */
using ZENSANIA.Models.ServiceModel;
using PinAuthentication.Service.NavigationService;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Shapes;
using ZENSANIA.Models;
using PinAuthentication.Service;
using FFImageLoading.Forms;


namespace ZENSANIA.Views
{
    public partial class InstructionToDownload : PopupPage
    {
        public event EventHandler ActionEvent;
        public InstructionToDownload(string heading, string imageName,List<DownloadInstruction> content1,string content2, string buttonText,int page, bool isButtonVisible, TextAlignment cotentalignment = TextAlignment.Center)
        {
            try
            {
                InitializeComponent();
                // This must run after InitializeComponent, because it uses AlertButton and
                // ButtonFrame from the XAML.
                RegisterClick(buttonText, page, isButtonVisible);
                BindingContext = new DownloadInstructionPopupViewModel(heading, imageName, content1,content2, cotentalignment);
            }
            catch (Exception e)
            {
             
            }
        }
        void RegisterClick(string buttonText,int page, bool isButtonVisible)
        {
            try
            {
                if (isButtonVisible)
                {
                    AlertButton.Text = buttonText;
                    // Zero selects the ActionEvent path. For example, page 3 closes the popup and
                    // then calls NavigateTo(3).
                    if (page == 0)
                    {
                        AlertButton.Clicked += HandleClick;
                    }
                    else
                    {
                        AlertButton.Clicked +=
                            async (a, c) =>
                            {
                                // Checking the stack avoids popping when no popup is open, so
                                // navigation happens only after a popup was actually closed.
                                if (PopupNavigation.Instance.PopupStack.Count != 0)
                                {
                                    await PopupNavigation.PopAsync();
                                    NavigateAuthPage.NavigateTo(page);
                                }
                            };
                    }
                }
                else
                {
                    ButtonFrame.IsVisible = false;
                }
            }
            catch (Exception e)
            {

            }

        }
        /// <summary>
        /// Subscribers to ActionEvent run only after the popup has been removed, and only if the
        /// stack was non-empty.
        /// </summary>
        async void HandleClick(object sender, EventArgs e)
        {
            if   (PopupNavigation.Instance.PopupStack.Count != 0)
            {
                await PopupNavigation.PopAsync();
                if (ActionEvent != null)
                {
                    ActionEvent(sender, e);
                }
            }



        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so it does not dismiss the
            // popup.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
    public class InstructioSet
    {
        public string NumberInst { get;set;}
        public string Instruction { get; set; }
    }
}
