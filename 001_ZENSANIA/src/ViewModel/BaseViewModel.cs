using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using ZENSANIA.Model;

namespace ZENSANIA.ViewModel
{
    /// <summary>
    /// Base of the view models: property change notification, and the three steps each view model
    /// takes with its page and its model.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public abstract void InitialiseVM(ContentPage _cp);

        public abstract void PopulateFromModel();

        public abstract void SyncToModel();

        /// <summary>
        /// Sets the field and notifies, only when the value changes.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// The signed-in user's id; 0 for a guest.
        /// </summary>
        protected static int UserId
        {
            get
            {
                var user = DataModel.userdetails;
                return user == null || string.IsNullOrEmpty(user.Table[0].User_ID) ? 0 : Convert.ToInt32(user.Table[0].User_ID);
            }
        }

        protected static string DeviceOS
        {
            get { return Device.RuntimePlatform == "iOS" ? "iOS" : "Android"; }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
