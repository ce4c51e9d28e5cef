/*
 * A four-box PIN input built on a XAML ContentView, where each box is meant to hold one character.
 * Typing moves focus forward, and emptying a box moves it back. Every text change rebuilds
 * EntryText by joining the four boxes in order. Its two-way bindable properties let a page read
 * the PIN, clear it by setting EntryText to an empty string, style the text, underlines and
 * widths, and watch focus and completion. The private isTextChanged flag links the TextChanged and
 * Unfocused handlers, so focus moves made by the control itself do not report it as unfocused.
 */
using PinAuthentication.Service.WebService;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PinAuthentication.Controls
{
    public partial class PinEntry : ContentView
    {
        #region Declaration
        /// <summary>
        /// Set to true by a TextChanged handler just before it moves focus, and read and reset by
        /// the next Unfocused handler. For example, typing in Pin1 sets it and focuses Pin2, so
        /// Pin1_Unfocused keeps IsEntryFocus true and clears the flag.
        /// </summary>
        private bool isTextChanged = false;
        #endregion

        #region Constructor
        public PinEntry()
        {
            try
            {
                // Creates the named XAML elements Pin1–Pin4, BoxView1–BoxView4 and Stack1–Stack4
                // that every handler and property callback below works on.
                InitializeComponent();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Bindable Property : Entry Text

        /// <summary>
        /// Bindable Property - Pin Text.
        /// </summary>
        public static readonly new BindableProperty EntryTextProperty =
          BindableProperty.Create("EntryText", typeof(string), typeof(PinEntry), "", defaultBindingMode: BindingMode.TwoWay, propertyChanged: EntryTextPropertyChanged);

        /// <summary>
        /// Holds the concatenation of the four boxes, so after typing 1, 2 and 3 it reads "123".
        /// TwoWay binding pushes each update back to the bound source.
        /// </summary>
        public string EntryText
        {
            get { return GetValue(EntryTextProperty).ToString(); }
            set { SetValue(EntryTextProperty, value); }
        }

        /// <summary>
        /// Only an empty non-null string has an effect here: it clears all four boxes and returns
        /// the cursor to the first one. A null or non-empty value leaves the boxes as they are.
        /// </summary>
        private static void EntryTextPropertyChanged(BindableObject bindable, Object oldValue, Object newValue)
        {
            try
            {
                var entry = bindable as PinEntry;
                if (entry != null)
                {
                    if (newValue != null && string.IsNullOrEmpty(Convert.ToString(newValue)))
                    {
                        entry.Pin1.Text = "";
                        entry.Pin2.Text = "";
                        entry.Pin3.Text = "";
                        entry.Pin4.Text = "";
                        // Focus is set last because clearing the boxes re-runs their TextChanged
                        // handlers, and the empty-text branches step focus backward. Clearing
                        // Pin4, for example, would leave focus on Pin3 without this call.
                        entry.Pin1.Focus();
                    }

                }

            }
            catch (Exception ex)
            {
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);
                if (propertyName == nameof(EntryText))
                {
                    // Whenever EntryText changes, it is rebuilt from the boxes, so the value
                    // tracks what the four boxes actually show rather than a string pushed in from
                    // outside.
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Bindable Property : Entry Text Color


        public static readonly new BindableProperty EntryTextColorProperty =
           BindableProperty.Create("EntryTextColor", typeof(string), typeof(PinEntry), "#000000", defaultBindingMode: BindingMode.TwoWay, propertyChanged: EntryTextColorPropertyChanged);

        /// <summary>
        /// The colour is kept as a hex string and parsed with Color.FromHex when it changes. The
        /// default "#000000" gives black text in all four boxes.
        /// </summary>
        public string EntryTextColor
        {
            get { return GetValue(EntryTextColorProperty).ToString(); }
            set { SetValue(EntryTextColorProperty, value); }
        }

        private static void EntryTextColorPropertyChanged(BindableObject bindable, Object oldValue, Object newValue)
        {
            try
            {
                var entry = bindable as PinEntry;
                if (entry != null)
                {
                    if (newValue != null)
                    {
                        // The same parsed colour is applied to each of the four boxes so they stay
                        // uniform.
                        entry.Pin1.TextColor = Xamarin.Forms.Color.FromHex(newValue.ToString());
                    }
                }
                entry.Pin2.TextColor = Xamarin.Forms.Color.FromHex(newValue.ToString());
                entry.Pin3.TextColor = Xamarin.Forms.Color.FromHex(newValue.ToString());
                entry.Pin4.TextColor = Xamarin.Forms.Color.FromHex(newValue.ToString());
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region Bindable Property : Entry Under Line Color

        public static readonly new BindableProperty EntryUnderlineColorProperty =
           BindableProperty.Create("EntryUnderlineColor", typeof(string), typeof(PinEntry), "#000000", defaultBindingMode: BindingMode.TwoWay, propertyChanged: EntryUnderlineColorPropertyChanged);

        /// <summary>
        /// Hex string for the colour of the four underline BoxViews, applied as their
        /// BackgroundColor. It defaults to "#000000".
        /// </summary>
        public string EntryUnderlineColor
        {
            get { return GetValue(EntryUnderlineColorProperty).ToString(); }
            set { SetValue(EntryUnderlineColorProperty, value); }
        }

        private static void EntryUnderlineColorPropertyChanged(BindableObject bindable, Object oldValue, Object newValue)
        {
            try
            {
                var entry = bindable as PinEntry;
                if (entry != null)
                {
                    if (newValue != null)
                    {
                        entry.BoxView1.BackgroundColor = Xamarin.Forms.Color.FromHex(newValue.ToString());
                    }
                }
                entry.BoxView2.BackgroundColor = Color.FromHex(newValue.ToString());
                entry.BoxView3.BackgroundColor = Color.FromHex(newValue.ToString());
                entry.BoxView4.BackgroundColor = Color.FromHex(newValue.ToString());
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region Bindable Property : Entry Width

        public static readonly new BindableProperty EntryWidthProperty =
          BindableProperty.Create("EntryWidth", typeof(string), typeof(PinEntry), "30", defaultBindingMode: BindingMode.TwoWay, propertyChanged: EntryWidthPropertyChanged);

        public string EntryWidth
        {
            get { return GetValue(EntryWidthProperty).ToString(); }
            set { SetValue(EntryWidthProperty, value); }
        }

        private static void EntryWidthPropertyChanged(BindableObject bindable, Object oldValue, Object newValue)
        {
            try
            {
                var entry = bindable as PinEntry;
                if (entry != null)
                {
                    if (newValue != null)
                    {
                        entry.Stack1.WidthRequest = Convert.ToDouble(newValue.ToString());
                    }
                }
                entry.Stack2.WidthRequest = Convert.ToDouble(newValue.ToString());
                entry.Stack3.WidthRequest = Convert.ToDouble(newValue.ToString());
                entry.Stack4.WidthRequest = Convert.ToDouble(newValue.ToString());
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region Bindable Property : Is Entry Focus
        /// <summary>
        ///  (Bindable Property) - Is Entry Focuss.
        /// </summary>
        public static readonly BindableProperty IsEntryFocusProperty =
        BindableProperty.Create("IsEntryFocus", typeof(bool), typeof(PinEntry), false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: EntryFocusPropertyChanged);

        /// <summary>
        /// True while any of the four boxes has focus. It is set on each Focused event and cleared
        /// only by an Unfocused event that was not caused by the control's own move to another box.
        /// </summary>
        public bool IsEntryFocus
        {
            get { return (Convert.ToBoolean(GetValue(IsEntryFocusProperty))); }
            set { SetValue(IsEntryFocusProperty, value); }
        }

        private static void EntryFocusPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
        #endregion

        #region Bindable Property : Is Entry Completed
        /// <summary>
        ///  (Bindable Property) - Is Entry Completed.
        /// </summary>
        public static readonly BindableProperty IsEntryCompletedProperty =
        BindableProperty.Create("IsEntryCompleted", typeof(bool), typeof(PinEntry), false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: EntryCompletedPropertyChanged);

        /// <summary>
        /// Only Pin4_TextChanged writes this, setting it to true once the last box receives text.
        /// This control never sets it back to false.
        /// </summary>
        public bool IsEntryCompleted
        {
            get { return (Convert.ToBoolean(GetValue(IsEntryCompletedProperty))); }
            set { SetValue(IsEntryCompletedProperty, value); }
        }

        private static void EntryCompletedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
        #endregion

        #region Bindable Property : Is Last Entry Completed
        /// <summary>
        ///  (Bindable Property) - Is Last Entry Completed.
        /// </summary>
        public static readonly BindableProperty IsLastEntryCompletedProperty =
        BindableProperty.Create("IsLastEntryCompleted", typeof(bool), typeof(PinEntry), false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: LastEntryCompletedPropertyChanged);

        /// <summary>
        /// Stored and bound two-way, but nothing in this control reads or writes it.
        /// </summary>
        public bool IsLastEntryCompleted
        {
            get { return (Convert.ToBoolean(GetValue(IsLastEntryCompletedProperty))); }
            set { SetValue(IsLastEntryCompletedProperty, value); }
        }

        private static void LastEntryCompletedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
        #endregion

        #region Bindable Property : Is Next Focus
        /// <summary>
        ///  (Bindable Property) - Is Next Focus.
        /// </summary>
        public static readonly BindableProperty IsNextFocusProperty =
        BindableProperty.Create("IsNextFocus", typeof(bool), typeof(PinEntry), false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: IsNextFocusPropertyChanged);

        public bool IsNextFocus
        {
            get { return (Convert.ToBoolean(GetValue(IsNextFocusProperty))); }
            set { SetValue(IsNextFocusProperty, value); }
        }


        /// <summary>
        /// Any change of value, true or false, sends focus to the first box. Because callbacks fire
        /// only when the value actually differs, setting true twice focuses once, and toggling
        /// true→false→true focuses twice.
        /// </summary>
        private static void IsNextFocusPropertyChanged(BindableObject bindable, object oldValue,object newValue)
        {
            try
            {
                var entry = bindable as PinEntry;
                if (entry != null)
                {
                    entry.Pin1.Focus();
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Bindable Property : Is Last Focus
        /// <summary>
        ///  (Bindable Property) - Is Last Focus.
        /// </summary>
        public static readonly BindableProperty IsLastFocusProperty =
        BindableProperty.Create("IsLastFocus", typeof(bool), typeof(PinEntry), false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: IsLastFocusPropertyChanged);

        public bool IsLastFocus
        {
            get { return (Convert.ToBoolean(GetValue(IsLastFocusProperty))); }
            set { SetValue(IsLastFocusProperty, value); }
        }

        private static void IsLastFocusPropertyChanged(BindableObject bindable, object oldValue,object newValue)
        {
            try
            {
                var entry = bindable as PinEntry;
                if (entry != null)
                {
                    // Has the same effect as IsNextFocus: any change of value focuses the first
                    // box.
                    entry.Pin1.Focus();
                }
            }
            catch (Exception ex)
            {
            }

        }
        #endregion

        #region Entry Text Change event
        /// <summary>
        /// Keeps one character per box. If a box that held "3" becomes "37", IndexOf("3") gives 0,
        /// and Remove(0, 1) leaves "7", the newest keystroke. Assigning Text re-enters this handler;
        /// when the old text is no longer in the box (several digits pasted), its last one is kept.
        /// </summary>
        private void Pin1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = sender as Entry;
                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // Trimming applies only when the box already held a character and the new text
                    // is longer than one. A paste such as "3"→"3456" is trimmed to "456" first,
                    // then re-entered to "6".
                    if (!string.IsNullOrEmpty(e.OldTextValue) && !string.IsNullOrEmpty(e.NewTextValue) && e.NewTextValue.Length > 1)
                    {
                        var index = entry.Text.IndexOf(e.OldTextValue);
                        this.Pin1.Text = index < 0 ? entry.Text.Substring(entry.Text.Length - 1) : entry.Text.Remove(index, 1);
                    }

                    // Raised before moving focus, so Pin1_Unfocused treats the move as internal
                    // and leaves IsEntryFocus true.
                    isTextChanged = true;
                    // The first box always advances once it has text; a re-entered call from the
                    // trimming assignment focuses Pin2 again with no further effect.
                    Pin2.Focus();

                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text;
                }
                else if (string.IsNullOrEmpty(entry.Text))
                {
                    // An empty first box only refreshes EntryText, since there is no earlier box
                    // to step back to.
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text;
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void Pin2_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = sender as Entry;
                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (!string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue) && e.NewTextValue.Length > 1)
                    {
                        var index = entry.Text.IndexOf(e.OldTextValue);
                        // Uses the same one-character rule as Pin1: keep the newest keystroke, or
                        // the last character when the old text is gone.
                        this.Pin2.Text = index < 0 ? entry.Text.Substring(entry.Text.Length - 1) : entry.Text.Remove(index, 1);
                    }

                    isTextChanged = true;
                    if (e.NewTextValue.Length > 0)
                    {
                        Pin3.Focus();
                    }
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text;
                }
                else if (string.IsNullOrEmpty(entry.Text))
                {
                    // Set because emptying this box moves focus back to Pin1, and that internal
                    // move should not clear IsEntryFocus.
                    isTextChanged = true;
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text;
                    Pin1.Focus();
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void Pin3_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = sender as Entry;
                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (!string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue) && e.NewTextValue.Length > 1)
                    {
                        var index = entry.Text.IndexOf(e.OldTextValue);
                        // Same one-character trimming as the earlier boxes, applied to the third
                        // box.
                        this.Pin3.Text = index < 0 ? entry.Text.Substring(entry.Text.Length - 1) : entry.Text.Remove(index, 1);
                    }

                    isTextChanged = true;
                    if (e.NewTextValue.Length > 0)
                    {
                        Pin4.Focus();
                    }
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text;
                }
                else if (string.IsNullOrEmpty(entry.Text))
                {
                    isTextChanged = true;
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text;
                    // Deleting the third digit steps the cursor back to the second box, so
                    // repeated backspaces walk toward Pin1.
                    Pin2.Focus();
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void Pin4_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = sender as Entry;
                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (!string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue) && e.NewTextValue.Length > 1)
                    {
                        var index = entry.Text.IndexOf(e.OldTextValue);
                        // Same one-character trimming, applied to the last box.
                        this.Pin4.Text = index < 0 ? entry.Text.Substring(entry.Text.Length - 1) : entry.Text.Remove(index, 1);
                    }
                    // The last box has no box to advance to, so a character here marks the PIN as
                    // complete instead of moving focus. Because isTextChanged is not raised, a
                    // later unfocus of Pin4 clears IsEntryFocus.
                    IsEntryCompleted = true;
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text;
                }
                else if (string.IsNullOrEmpty(entry.Text))
                {
                    isTextChanged = true;
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text;
                    // Emptying the last box steps focus back to Pin3 and raises the flag so that
                    // move counts as internal.
                    Pin3.Focus();
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Entry Focus, Unfocus event
        private void Pin1_Focused(object sender, FocusEventArgs e)
        {
            IsEntryFocus = true;
        }
        /// <summary>
        /// If this box lost focus because the control advanced to Pin2, the flag is set and
        /// IsEntryFocus stays true. The flag is cleared either way, so it covers exactly one focus
        /// change.
        /// </summary>
        private void Pin1_Unfocused(object sender, FocusEventArgs e)
        {
            if (!isTextChanged)
            {
                IsEntryFocus = false;
            }
            isTextChanged = false;
        }
        private void Pin2_Focused(object sender, FocusEventArgs e)
        {
            IsEntryFocus = true;
        }
        private void Pin2_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // The same one-shot check as Pin1_Unfocused: only a focus loss not caused by a
                // text change reports the control as unfocused.
                if (!isTextChanged)
                {
                    IsEntryFocus = false;
                }
                isTextChanged = false;
            }
            catch (Exception ex)
            {
            }
        }
        private void Pin3_Focused(object sender, FocusEventArgs e)
        {
            IsEntryFocus = true;
        }
        private void Pin3_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (!isTextChanged)
                {
                    // When Pin3 loses focus to Pin4 after typing, or to Pin2 after a deletion, the
                    // flag keeps IsEntryFocus true.
                    IsEntryFocus = false;
                }
                isTextChanged = false;
            }
            catch (Exception ex)
            {
            }
        }
        private void Pin4_Focused(object sender, FocusEventArgs e)
        {
            IsEntryFocus = true;
        }
        private void Pin4_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (!isTextChanged)
                {
                    // Pin4 raises the flag only when emptied, so leaving it after entering the
                    // last digit sets IsEntryFocus to false.
                    IsEntryFocus = false;
                }
                isTextChanged = false;
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

    }
}
