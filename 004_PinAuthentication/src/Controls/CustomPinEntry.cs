/*
 * Extends the Forms Entry with a backspace event raised only by calling OnBackspacePressed.
 */
using System;
using Xamarin.Forms;

namespace PinAuthentication.Controls
{
    public class CustomPinEntry : Entry
    {
        public event BackspaceEventHandler OnBackspace;

        public CustomPinEntry()
        {

        }

        public void OnBackspacePressed()
        {
            // Handlers receive null for both sender and event args.
            OnBackspace?.Invoke(null, null);
        }

        public delegate void BackspaceEventHandler(object sender, EventArgs e);
    }
}
