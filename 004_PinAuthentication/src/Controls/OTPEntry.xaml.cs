/*
 * Drives six Entry boxes, Pin1 to Pin6, as one code field and publishes their joined text through
 * the bindable EntryText property. Each box's TextChanged handler spreads a pasted six-digit
 * string over all boxes and trims a box back to its first character when a second digit arrives.
 * It moves focus forward after one character, or to the preceding box when a later box is emptied,
 * then rebuilds EntryText from the boxes. Setting EntryText to an empty string clears every box
 * and refocuses Pin1. The focus handlers report through IsEntryFocus whether a box holds focus,
 * and the shared isTextChanged flag keeps that value true while the handlers move focus between
 * boxes.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PinAuthentication.Controls
{
    public partial class OTPEntry : ContentView
    {
        /// <summary>
        /// Two-way string holding the six boxes joined in order, for example "1", "2", "" and so on
        /// giving "12". An empty value is the one input that acts on the boxes: it clears them all.
        /// </summary>
        public static readonly BindableProperty EntryTextProperty =
            BindableProperty.Create(nameof(EntryText), typeof(string), typeof(OTPEntry), "", BindingMode.TwoWay, propertyChanged: EntryTextPropertyChanged);

        /// <summary>
        /// Hex color string applied to the text of all six boxes; Color.FromHex parses it on each
        /// change.
        /// </summary>
        public static readonly BindableProperty EntryTextColorProperty =
            BindableProperty.Create(nameof(EntryTextColor), typeof(string), typeof(OTPEntry), "#000000", BindingMode.TwoWay, propertyChanged: EntryTextColorPropertyChanged);

        /// <summary>
        /// Hex color string applied to the six BoxView underlines as their background.
        /// </summary>
        public static readonly BindableProperty EntryUnderlineColorProperty =
            BindableProperty.Create(nameof(EntryUnderlineColor), typeof(string), typeof(OTPEntry), "#000000", BindingMode.TwoWay, propertyChanged: EntryUnderlineColorPropertyChanged);

        /// <summary>
        /// Width kept as a string and parsed to a double for each of the six stacks, so "30"
        /// becomes a WidthRequest of 30.
        /// </summary>
        public static readonly BindableProperty EntryWidthProperty =
            BindableProperty.Create(nameof(EntryWidth), typeof(string), typeof(OTPEntry), "30", BindingMode.TwoWay, propertyChanged: EntryWidthPropertyChanged);

        /// <summary>
        /// True while any box has focus; the Unfocused handlers leave it true when the move was
        /// made by a TextChanged handler.
        /// </summary>
        public static readonly BindableProperty IsEntryFocusProperty =
           BindableProperty.Create(nameof(IsEntryFocus), typeof(bool), typeof(OTPEntry), false, BindingMode.TwoWay, propertyChanged: EntryFocusPropertyChanged);

        /// <summary>
        /// Set just before a TextChanged handler moves focus to another box, so the next Unfocused
        /// handler skips setting IsEntryFocus to false; every Unfocused handler resets it to false
        /// afterwards.
        /// </summary>
        bool isTextChanged = false;

        public OTPEntry()
        {
            InitializeComponent();
        }
        public string EntryText
        {
            get
            {
                return GetValue(EntryTextProperty).ToString();
            }
            set
            {
                SetValue(EntryTextProperty, value);
            }
        }

        /// <summary>
        /// Reacts only to a non-null value that converts to an empty string, which clears the
        /// boxes. Any other value leaves the boxes as they are, because OnPropertyChanged rebuilds
        /// EntryText from them.
        /// </summary>
        static void EntryTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            OTPEntry s = (OTPEntry)bindable;

            if (newValue != null)
            {
                if (string.IsNullOrEmpty(Convert.ToString(newValue)))
                {
                    // Each of these assignments raises that box's TextChanged handler, which sees
                    // an empty box and rebuilds EntryText.
                    s.Pin1.Text = "";
                    s.Pin2.Text = "";
                    s.Pin3.Text = "";
                    s.Pin4.Text = "";
                    s.Pin5.Text = "";
                    s.Pin6.Text = "";
                    s.Pin1.Focus();
                }
            }
        }

        /// <summary>
        /// Every change of EntryText is overwritten with the boxes' joined text, so the boxes are
        /// the source of the value. For example, setting "999" while the boxes hold "12" ends with
        /// "12". The nested SetValue carries the same string on its second pass, so no further
        /// change is raised and the recursion stops.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "EntryText")
            {
                EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
            }
        }


        public String EntryTextColor
        {
            get
            {
                return GetValue(EntryTextColorProperty).ToString();
            }
            set
            {
                SetValue(EntryTextColorProperty, value);
            }
        }

        static void EntryTextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            OTPEntry s = (OTPEntry)bindable;
            // This callback runs only when the value changes, so the "#000000" default is not
            // pushed onto the boxes by it; the same holds for the underline and width callbacks.
            s.Pin1.TextColor = Color.FromHex(newValue.ToString());
            s.Pin2.TextColor = Color.FromHex(newValue.ToString());
            s.Pin3.TextColor = Color.FromHex(newValue.ToString());
            s.Pin4.TextColor = Color.FromHex(newValue.ToString());
            s.Pin5.TextColor = Color.FromHex(newValue.ToString());
            s.Pin6.TextColor = Color.FromHex(newValue.ToString());

        }

        public String EntryUnderlineColor
        {
            get
            {
                return GetValue(EntryUnderlineColorProperty).ToString();
            }
            set
            {
                SetValue(EntryUnderlineColorProperty, value);
            }
        }

        static void EntryUnderlineColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            OTPEntry s = (OTPEntry)bindable;
            s.BoxView1.BackgroundColor = Color.FromHex(newValue.ToString());
            s.BoxView2.BackgroundColor = Color.FromHex(newValue.ToString());
            s.BoxView3.BackgroundColor = Color.FromHex(newValue.ToString());
            s.BoxView4.BackgroundColor = Color.FromHex(newValue.ToString());
            s.BoxView5.BackgroundColor = Color.FromHex(newValue.ToString());
            s.BoxView6.BackgroundColor = Color.FromHex(newValue.ToString());
        }

        public String EntryWidth
        {
            get
            {
                return GetValue(EntryWidthProperty).ToString();
            }
            set
            {
                SetValue(EntryWidthProperty, value);
            }
        }

        static void EntryWidthPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            OTPEntry s = (OTPEntry)bindable;
            s.Stack1.WidthRequest = Convert.ToDouble(newValue.ToString());
            s.Stack2.WidthRequest = Convert.ToDouble(newValue.ToString());
            s.Stack3.WidthRequest = Convert.ToDouble(newValue.ToString());
            s.Stack4.WidthRequest = Convert.ToDouble(newValue.ToString());
            s.Stack5.WidthRequest = Convert.ToDouble(newValue.ToString());
            s.Stack6.WidthRequest = Convert.ToDouble(newValue.ToString());
        }

        public bool IsEntryFocus
        {
            get
            {
                // Convert.ToBoolean turns the stored object into a bool; it holds false until a
                // box gains focus.
                return Convert.ToBoolean(GetValue(IsEntryFocusProperty));
            }
            set
            {
                SetValue(IsEntryFocusProperty, value);
            }
        }

        static void EntryFocusPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        /// <summary>
        /// Runs whenever Pin1's text changes, including changes made by this class. Pin2 to Pin5
        /// follow the same steps, each shifted to its own box and neighbours, and Pin6 differs at
        /// the end of the row.
        /// </summary>
        void Pin1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any exception ends the handler, and the catch discards it, so boxes updated before
            // the throw keep their new text.
            try
            {
                System.Console.WriteLine("Pin1_TextChanged");
                var entry = sender as Entry;

                // A non-empty box is either a paste of six digits, a second digit typed into a
                // filled box, or a single character.
                if (!string.IsNullOrEmpty(entry.Text))
                {
                    // A six-digit paste is spread over all boxes. For example, "123456" pasted
                    // here gives Pin1 "1" through Pin6 "6" and EntryText "123456". The length
                    // check at the end of the handler then focuses Pin6.
                    if (Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{6}$"))
                    {
                        char[] chSentence = e.NewTextValue.ToString().ToCharArray();

                        // Assigning a box's Text raises that box's TextChanged handler before the
                        // next line runs. So each box that receives one digit runs the
                        // single-character branch of its own handler.
                        entry.Text = chSentence[0].ToString(); ;
                        Pin1.Text = chSentence[0].ToString();
                        Pin2.Text = chSentence[1].ToString();
                        Pin3.Text = chSentence[2].ToString();
                        Pin4.Text = chSentence[3].ToString();
                        Pin5.Text = chSentence[4].ToString();
                        Pin6.Text = chSentence[5].ToString();
                    }
                    else if (e.NewTextValue.Length > 1 && Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{2,5}$"))
                    {
                        // A box that never held text (OldTextValue null) is cleared, as an empty
                        // one is.
                        if (!string.IsNullOrEmpty(e.OldTextValue))
                        {
                            // A box that already held a digit keeps only the first character of
                            // its new text, so "4" followed by a typed "7" gives "47" and the box
                            // keeps "4". Focus then moves to the next box.
                            Pin1.Text = entry.Text.Substring(0, 1);
                            isTextChanged = true;
                            Pin2.Focus();
                        }
                        else
                        {
                            Pin1.Text = "";
                        }
                    }
                    else if (e.NewTextValue.Length == 1)
                    {
                     
                        // One character means the box is filled, so focus moves on. The flag is
                        // set first so that Pin1's Unfocused handler leaves IsEntryFocus true.
                        isTextChanged = true;
                        Pin2.Focus();
                    }

                    // EntryText is rebuilt from all six boxes after every change, so it always
                    // matches their current contents.
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                }
                else
                {
                    // An emptied Pin1 keeps focus, since there is no earlier box to move to.
                    // Unlike the other handlers, it leaves isTextChanged unset.
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                    Pin1.Focus();
                }

                // The joined text reaches six characters when every box holds one. Focus then goes
                // to the last box, whichever box raised the event.
                if (EntryText.Length == 6)
                {
                    Pin6.Focus();
                }

            }
            catch (Exception )
            {
            }

        }

        /// <summary>
        /// Pin2's handler follows Pin1's steps with its own neighbours. On a paste it focuses Pin6
        /// itself, and an emptied Pin2 sends focus back to Pin1.
        /// </summary>
        void Pin2_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                System.Console.WriteLine("Pin2_TextChanged");
                var entry = sender as Entry;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{6}$"))
                    {
                        char[] chSentence = e.NewTextValue.ToString().ToCharArray();

                        Pin1.Text = chSentence[0].ToString(); ;
                        // The sender takes the second digit, and Pin1 is overwritten with the
                        // first.
                        entry.Text = chSentence[1].ToString();
                        Pin2.Text = chSentence[1].ToString();
                        Pin3.Text = chSentence[2].ToString();
                        Pin4.Text = chSentence[3].ToString();
                        Pin5.Text = chSentence[4].ToString();
                        Pin6.Text = chSentence[5].ToString();
                        // After a paste, focus moves straight to Pin6. By then the nested
                        // single-character handlers have already moved it along the row.
                        Pin6.Focus();

                    }
                    else if (e.NewTextValue.Length > 1 && Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{2,5}$"))
                    {
                        if (!string.IsNullOrEmpty(e.OldTextValue))
                        {
                            // The box keeps its first character, as in Pin1's handler, and focus
                            // moves to Pin3.
                            Pin2.Text = entry.Text.Substring(0, 1);
                            isTextChanged = true;
                            Pin3.Focus();
                        }
                        else
                        {
                            Pin2.Text = "";
                        }
                    }
                    else if (e.NewTextValue.Length == 1)
                    {
                       
                        isTextChanged = true;
                        Pin3.Focus();
                    }

                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                }
                else
                {
                    // Deleting the digit moves focus back to Pin1. The flag keeps IsEntryFocus
                    // true across that move.
                    isTextChanged = true;
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                    Pin1.Focus();
                }

                if (EntryText.Length == 6)
                {
                    Pin6.Focus();
                }
                

            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Pin3's handler follows the same pattern. The sender takes the third pasted digit, a
        /// filled box advances to Pin4, and an emptied box returns to Pin2.
        /// </summary>
        void Pin3_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                System.Console.WriteLine("Pin3_TextChanged");
                var entry = sender as Entry;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{6}$"))
                    {
                        char[] chSentence = e.NewTextValue.ToString().ToCharArray();

                        Pin1.Text = chSentence[0].ToString(); ;
                        Pin2.Text = chSentence[1].ToString();
                        entry.Text = chSentence[2].ToString();
                        Pin3.Text = chSentence[2].ToString();
                        Pin4.Text = chSentence[3].ToString();
                        Pin5.Text = chSentence[4].ToString();
                        Pin6.Text = chSentence[5].ToString();
                        Pin6.Focus();

                    }
                    else if (e.NewTextValue.Length > 1 && Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{2,5}$"))
                    {
                        if (!string.IsNullOrEmpty(e.OldTextValue))
                        {
                            Pin3.Text = entry.Text.Substring(0, 1);
                            isTextChanged = true;
                            Pin4.Focus();
                        }
                        else
                        {
                            Pin3.Text = "";
                        }
                    }
                    else if (e.NewTextValue.Length == 1)
                    {
                       
                        isTextChanged = true;
                        Pin4.Focus();
                    }

                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                }
                else
                {
                    isTextChanged = true;
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                    // The previous box receives focus, so repeated deletions walk back along the
                    // row.
                    Pin2.Focus();
                }

                if (EntryText.Length == 6)
                {
                    Pin6.Focus();
                }


            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Pin4's handler follows the same pattern. The sender takes the fourth pasted digit, a
        /// filled box advances to Pin5, and an emptied box returns to Pin3.
        /// </summary>
        void Pin4_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                System.Console.WriteLine("Pin4_TextChanged");
                var entry = sender as Entry;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{6}$"))
                    {
                        char[] chSentence = e.NewTextValue.ToString().ToCharArray();

                        Pin1.Text = chSentence[0].ToString(); ;
                        Pin2.Text = chSentence[1].ToString();
                        Pin3.Text = chSentence[2].ToString();
                        entry.Text = chSentence[3].ToString();
                        Pin4.Text = chSentence[3].ToString();
                        Pin5.Text = chSentence[4].ToString();
                        Pin6.Text = chSentence[5].ToString();
                        Pin6.Focus();

                    }
                    else if (e.NewTextValue.Length > 1 && Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{2,5}$"))
                    {
                        if (!string.IsNullOrEmpty(e.OldTextValue))
                        {
                            Pin4.Text = entry.Text.Substring(0, 1);
                            isTextChanged = true;
                            Pin5.Focus();
                        }
                        else
                        {
                            Pin4.Text = "";
                        }
                    }
                    else if (e.NewTextValue.Length == 1)
                    {
                       
                        isTextChanged = true;
                        Pin5.Focus();
                    }

                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                }
                else
                {
                    isTextChanged = true;
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                    Pin3.Focus();
                }

                if (EntryText.Length == 6)
                {
                    Pin6.Focus();
                }


            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Pin5's handler follows the same pattern. The sender takes the fifth pasted digit, a
        /// filled box advances to Pin6, and an emptied box returns to Pin4.
        /// </summary>
        void Pin5_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                System.Console.WriteLine("Pin5_TextChanged");
                var entry = sender as Entry;

                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{6}$"))
                    {
                        char[] chSentence = e.NewTextValue.ToString().ToCharArray();

                        Pin1.Text = chSentence[0].ToString(); ;
                        Pin2.Text = chSentence[1].ToString();
                        Pin3.Text = chSentence[2].ToString();
                        Pin4.Text = chSentence[3].ToString();
                        entry.Text = chSentence[4].ToString();
                        Pin5.Text = chSentence[4].ToString();
                        Pin6.Text = chSentence[5].ToString();
                        Pin6.Focus();

                    }
                    else if (e.NewTextValue.Length > 1 && Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{2,5}$"))
                    {
                        if (!string.IsNullOrEmpty(e.OldTextValue))
                        {
                            Pin5.Text = entry.Text.Substring(0, 1);
                            isTextChanged = true;
                            Pin6.Focus();
                        }
                        else
                        {
                            Pin5.Text = "";
                        }
                    }
                    else if (e.NewTextValue.Length == 1)
                    {
                        
                        isTextChanged = true;
                        Pin6.Focus();
                    }

                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                }
                else
                {
                    isTextChanged = true;
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                    Pin4.Focus();
                }


                if (EntryText.Length == 6)
                {
                    Pin6.Focus();
                }
                

            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Pin6's handler has no next box, so it never sets isTextChanged when text arrives. Every
        /// non-empty outcome keeps focus on Pin6.
        /// </summary>
        void Pin6_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                System.Console.WriteLine("Pin6_TextChanged");
                var entry = sender as Entry;
                if (!string.IsNullOrEmpty(entry.Text))
                {
                    if (Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{6}$"))
                    {
                        char[] chSentence = e.NewTextValue.ToString().ToCharArray();

                        Pin1.Text = chSentence[0].ToString(); ;
                        Pin2.Text = chSentence[1].ToString();
                        Pin3.Text = chSentence[2].ToString();
                        Pin4.Text = chSentence[3].ToString();
                        Pin5.Text = chSentence[4].ToString();
                        entry.Text = chSentence[5].ToString();
                        Pin6.Text = chSentence[5].ToString();

                    }
                    else if (e.NewTextValue.Length > 1 && Regex.IsMatch(e.NewTextValue.ToString(), @"^[0-9]{2,5}$"))
                    {
                        if (!string.IsNullOrEmpty(e.OldTextValue))
                        {
                            // A second digit is trimmed to the first, as in the other boxes, but
                            // focus stays put because Pin6 is the last box.
                            Pin6.Text = entry.Text.Substring(0, 1);

                        }
                        else
                        {
                            Pin6.Text = "";
                        }
                    }
                    // Runs for any non-empty text in Pin6: paste, trimmed digit, or single
                    // character.
                    Pin6.Focus();

                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                }
                else
                {
                    // Deleting the last digit moves focus back to Pin5, with the flag set so
                    // IsEntryFocus stays true.
                    isTextChanged = true;
                    EntryText = Pin1.Text + Pin2.Text + Pin3.Text + Pin4.Text + Pin5.Text + Pin6.Text;
                    Pin5.Focus();
                }

                if (EntryText.Length == 6)
                {
                    Pin6.Focus();
                }
                

            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Focus entering any box marks the whole control as focused. The other five Focused
        /// handlers do the same.
        /// </summary>
        void Pin1_Focused(object sender, FocusEventArgs e)
        {
            IsEntryFocus = true;
        }

        /// <summary>
        /// IsEntryFocus drops to false only when focus leaves a box without a preceding
        /// programmatic move. For example, a tap outside the control drops it, while Pin1 passing
        /// focus to Pin2 does not.
        /// </summary>
        void Pin1_Unfocused(object sender, FocusEventArgs e)
        {
            if (!isTextChanged)
            {
                IsEntryFocus = false;
            }
            // The flag is cleared after each use, so it covers exactly one focus change.
            isTextChanged = false;
        }

        void Pin2_Focused(object sender, FocusEventArgs e)
        {
            IsEntryFocus = true;
        }

        /// <summary>
        /// Same rule as Pin1_Unfocused, applied to Pin2. Pin3 to Pin6 repeat it for their own
        /// boxes.
        /// </summary>
        void Pin2_Unfocused(object sender, FocusEventArgs e)
        {
            if (!isTextChanged)
            {
                IsEntryFocus = false;
            }
            isTextChanged = false;
        }

        void Pin3_Focused(object sender, FocusEventArgs e)
        {
            IsEntryFocus = true;
        }

        void Pin3_Unfocused(object sender, FocusEventArgs e)
        {
            if (!isTextChanged)
            {
                IsEntryFocus = false;
            }
            isTextChanged = false;
        }

        void Pin4_Focused(object sender, FocusEventArgs e)
        {
            IsEntryFocus = true;
        }

        void Pin4_Unfocused(object sender, FocusEventArgs e)
        {
            if (!isTextChanged)
            {
                IsEntryFocus = false;
            }
            isTextChanged = false;
        }

        void Pin5_Focused(object sender, FocusEventArgs e)
        {
            IsEntryFocus = true;
        }

        void Pin5_Unfocused(object sender, FocusEventArgs e)
        {
            if (!isTextChanged)
            {
                IsEntryFocus = false;
            }
            isTextChanged = false;
        }

        void Pin6_Focused(object sender, FocusEventArgs e)
        {
            IsEntryFocus = true;
        }

        /// <summary>
        /// Pin6's TextChanged handler never sets the flag when text arrives. So leaving Pin6 sets
        /// IsEntryFocus to false unless a deletion in some box moved focus just before.
        /// </summary>
        void Pin6_Unfocused(object sender, FocusEventArgs e)
        {
            if (!isTextChanged)
            {
                IsEntryFocus = false;
            }
            isTextChanged = false;
        }
    }
}
