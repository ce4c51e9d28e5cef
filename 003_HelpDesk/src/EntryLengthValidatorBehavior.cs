/*
 * Keeps an Entry's text within MaxLength by trimming it whenever the text changes past that limit.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace HelpDesk
{
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {     
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnEntryTextChanged;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry = (Entry)sender;
            if (entry.Text != null && entry.Text.Length > MaxLength)
            {
                var text = entry.Text;
                // Only the last character is dropped: with MaxLength 5, "abcdef" becomes "abcde",
                // and setting Text fires this handler again, which then passes.
                text = text.Remove(text.Length - 1);
                entry.Text = text;
            }
        }
    }
}
