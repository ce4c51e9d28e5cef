/*
 * Holds the data a download-instructions popup binds to: a heading, an optional alert image, a
 * list of instruction items, an optional sub-text and its alignment, each raising PropertyChanged
 * only when its value actually changes. Setting a non-empty image name or sub-text also switches
 * the matching visibility flag on. Neither setter ever switches that flag back off.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZENSANIA.Models.ServiceModel;

namespace ZENSANIA.Views
{
    public class DownloadInstructionPopupViewModel : INotifyPropertyChanged
    {
        private string _headerText;
        private List<DownloadInstruction> _contentText;
        private TextAlignment _contentTextAlignment;
        private string _subContentText;
        private bool _isSubContentVisible;
        private string _alertImage;
        private bool _isAlertImageVisible;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Values go through the property setters rather than the fields, so the visibility flags
        /// are derived here too. For example, imageName "alert.png" makes IsAlertImageVisible true,
        /// while null or "" leaves it at its default of false.
        /// </summary>
        public DownloadInstructionPopupViewModel(string heading, string imageName, List<DownloadInstruction> InstList, string content2, TextAlignment cotentalignment)
        {
            HeaderText = heading;
            AlertImage = imageName;
            ContentText = InstList;
            SubContentText = content2;
            ContentTextAlignment = cotentalignment;
        }

        /// <summary>
        /// Any exception thrown by a subscriber is swallowed, so a setter never fails because of a
        /// handler. Handlers after the throwing one in the invocation list are not called.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            try
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            catch (Exception)
            {
            }
        }

        public string HeaderText
        {
            get => _headerText;
            set
            {
                if (_headerText != value)
                {
                    _headerText = value;
                    OnPropertyChanged("HeaderText");
                }
            }
        }

        public List<DownloadInstruction> ContentText
        {
            get => _contentText;
            set
            {
                // This is a reference comparison. Adding items to the same list raises nothing,
                // while a new list holding the same items does raise a notification.
                if (_contentText != value)
                {
                    _contentText = value;
                    OnPropertyChanged("ContentText");
                }
            }
        }

        public TextAlignment ContentTextAlignment
        {
            get => _contentTextAlignment;
            set
            {
                if (_contentTextAlignment != value)
                {
                    _contentTextAlignment = value;
                    OnPropertyChanged("ContentTextAlignment");
                }
            }
        }
        public string SubContentText
        {
            get => _subContentText;
            set
            {
                if (_subContentText != value)
                {
                    _subContentText = value;
                    OnPropertyChanged("SubContentText");
                    // The flag is only ever turned on here. Setting the text to null or ""
                    // afterwards leaves IsSubContentVisible true. This notification follows the
                    // SubContentText one.
                    if (!string.IsNullOrEmpty(_subContentText)) IsSubContentVisible = true;
                }
            }
        }
        public bool IsSubContentVisible
        {
            get => _isSubContentVisible;
            set
            {
                // The equality guard means a second non-empty text, which sets the flag to true
                // again, raises no extra notification.
                if (_isSubContentVisible != value)
                {
                    _isSubContentVisible = value;
                    OnPropertyChanged("IsSubContentVisible");
                }
            }
        }

        public string AlertImage
        {
            get => _alertImage;
            set
            {
                if (_alertImage != value)
                {
                    _alertImage = value;
                    OnPropertyChanged("AlertImage");
                    // As with the sub-text, clearing the image name does not hide the image. Only
                    // an explicit IsAlertImageVisible = false does.
                    if (!string.IsNullOrEmpty(_alertImage)) IsAlertImageVisible = true;
                }
            }
        }

        public bool IsAlertImageVisible
        {
            get => _isAlertImageVisible;
            set
            {
                if (_isAlertImageVisible != value)
                {
                    _isAlertImageVisible = value;
                    OnPropertyChanged("IsAlertImageVisible");
                }
            }
        }
    }
}
