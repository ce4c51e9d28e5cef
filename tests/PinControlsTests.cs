/*
 * Checks the PIN input controls and the login popup on a bare page. PinEntry joins four
 * single-digit boxes into EntryText and flags when it is complete. OTPEntry spreads a pasted code
 * over its six boxes and passes its underline colour to each box. LoginAlertPopup reports the
 * tapped button through ActionEvent.
 */
using System.Collections.Generic;
using PinAuthentication.Controls;
using PinAuthentication.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class PinControlsTests
    {
        [Fact]
        public void FourTypedDigitsMakeThePinAndClearingABoxMovesBack()
        {
            PinEntry pin = null;
            var screen = TestActivity.Show(() => new ContentPage { Content = pin = new PinEntry() });
            screen.Do("type Pin1 1");
            screen.Do("type Pin2 2");
            screen.Do("type Pin3 3");
            var shown = screen.Do("type Pin4 4");
            Assert.Equal("1234", pin.EntryText);
            Assert.True(pin.IsEntryCompleted);
            Assert.Contains("Pin4: 4 _", shown);

            // Clearing the last box drops its digit, leaving "123", and the marker shown after a
            // box moves back to Pin3.
            shown = screen.Do("type Pin4 ");
            Assert.Equal("123", pin.EntryText);
            Assert.Contains("Pin3: 3 _", shown);
        }

        [Fact]
        public void PastedCodeSpreadsOverTheSixBoxes()
        {
            OTPEntry otp = null;
            var screen = TestActivity.Show(() => new ContentPage { Content = otp = new OTPEntry() });
            // The whole code typed into Pin1 is split one digit per box, so Pin1 gets 4 and Pin6
            // gets 5.
            var shown = screen.Do("type Pin1 482915");
            Assert.Equal("482915", otp.EntryText);
            Assert.Contains("Pin1: 4", shown);
            Assert.Contains("Pin6: 5 _", shown);
        }

        [Fact]
        public void TheUnderlineColourReachesEachBox()
        {
            var otp = new OTPEntry { EntryUnderlineColor = "#FF0000" };
            for (var i = 1; i <= 6; i++)
                Assert.Equal(Color.FromHex("#FF0000"), otp.FindByName<BoxView>("BoxView" + i).BackgroundColor);
        }

        [Fact]
        public void LoginAndSkipEachRaiseActionEventWithTheTappedButton()
        {
            var tapped = new List<string>();
            var screen = TestActivity.Show(() => new ContentPage());
            var popup = new LoginAlertPopup("Login", "Sign in to install apps", "");
            // The event's sender is the Frame around the button, so the handler reads the button
            // text from its Content.
            popup.ActionEvent += (sender, e) => tapped.Add((((Frame)sender).Content as Button).Text);
            PopupNavigation.Instance.PushAsync(popup);

            Assert.Contains("Sign in to install apps", screen.Render());
            screen.Do("tap LOGIN");
            screen.Do("tap SKIP");
            Assert.Equal(new[] { "LOGIN", "SKIP" }, tapped);
        }
    }
}
