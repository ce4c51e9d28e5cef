/*
 * Holds an alert's title, message and button captions as bindable strings. Each setter raises
 * PropertyChanged only when the value differs, so a bound view refreshes on real changes. The
 * constructor fills all four properties from its arguments.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace HelpDesk.Views
{
    public class CustomAlertPageViewModel : INotifyPropertyChanged
    {
        private string _headerText;
        private string _contentText;
        private string _Positivebtn;
        private string _Negativebtn;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Any count other than 1 takes the two-button path, which reads the second '|' part, so
        /// btnlabel must then contain a '|'; btnlabel must not be null in either case.
        /// </summary>
        public CustomAlertPageViewModel(int numberofbtn, string title, string msg, string btnlabel)
        {
            HeaderText = title;
            ContentText = msg;
            // For two buttons, "Cancel|OK" gives Negativebtn "Cancel" and Positivebtn "OK", and any
            // text after a second '|' is dropped; one button takes the whole label.
            Negativebtn = btnlabel.Split('|')[0];
            // With one button Negativebtn is still set from the first split part, so "OK" gives
            // both captions "OK".
            Positivebtn = numberofbtn == 1 ? btnlabel : btnlabel.Split('|')[1];
        }


        /// <summary>
        /// An exception from a subscriber is caught and discarded, so a failing handler never
        /// propagates out of a property setter.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            try
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            catch (Exception e)
            {

            }
        }

        public string HeaderText
        {
            get => _headerText;
            set
            {
                // String != compares by value, so assigning equal text raises no event.
                if (_headerText != value)
                {
                    _headerText = value;
                    OnPropertyChanged("HeaderText");
                }
            }
        }
        public string ContentText
        {
            get => _contentText;
            set
            {
                if (_contentText != value)
                {
                    _contentText = value;
                    OnPropertyChanged("ContentText");
                }
            }
        }
        public string Positivebtn
        {
            get => _Positivebtn;
            set
            {
                if (_Positivebtn != value)
                {
                    _Positivebtn = value;
                    OnPropertyChanged("Positivebtn");
                }
            }
        }
        public string Negativebtn
        {
            get => _Negativebtn;
            set
            {
                if (_Negativebtn != value)
                {
                    _Negativebtn = value;
                    OnPropertyChanged("Negativebtn");
                }
            }
        }
    }
}
