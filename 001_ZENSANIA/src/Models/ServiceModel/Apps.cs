/*
 * Holds the data for one app entry so that it can be bound to Xamarin.Forms views. Every property
 * setter passes its backing field to SetProperty. SetProperty stores the new value and raises
 * PropertyChanged only when the value actually differs, so bound controls refresh only on real
 * changes. No property depends on another, and setters can be called in any order.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System;

namespace ZENSANIA.Models.ServiceModel
{
	public class Apps : INotifyPropertyChanged
    {
		private string _App_ID;
		private string _App_CurrentVersion;
		private string _APP_TITLE;
		private string _APP_SIZE;
		private string _IsAppStatusVisible;
		private string _APP_STATUS;
		private string _APP_OS;
		private ImageSource _App_logo;
		private string _UserAppStatus;
		private string _Package_Name;
		private int _IsAppPublic;

		private bool _IsInstallingTextVisible;
		private string _InstallingText;

		private bool _IsUpdateVisible;
		private string _App_URL;
		/// <summary>
		/// This field starts as true, while the other bool fields start as false, so a new instance
		/// reports IsPublic as true until it is set.
		/// </summary>
		private bool _IsPublic = true;
		private int _IsOnStore;
		private string _UriString;
		private bool _UpdatedPushNotification;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The null-conditional call skips raising the event when no view has subscribed.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// The compiler fills propertyName with the calling property's name, so setters pass only
		/// the field and the value. It returns true only when a change was stored; for example,
		/// setting APP_TITLE to "A" when it already holds "A" returns false and raises nothing.
		/// </summary>
		protected bool SetProperty<T>(ref T propVal, T value, [CallerMemberName] string propertyName = "",
					  Action onChanged = null)
		{
			// For strings, the default comparer compares by value, and two nulls count as equal,
			// so setting null over null raises no event.
			if (EqualityComparer<T>.Default.Equals(propVal, value))
				return false;

			// The field is assigned before onChanged and PropertyChanged run, so any handler that
			// reads the property sees the new value.
			propVal = value;
			onChanged?.Invoke();
			OnPropertyChanged(propertyName);
			return true;
		}


		public string App_ID
		{
			get => _App_ID;
			set => SetProperty(ref _App_ID, value);
		}
		
		public string App_CurrentVersion
		{
			get => _App_CurrentVersion;
			set => SetProperty(ref _App_CurrentVersion, value);
		}

		public string APP_TITLE
		{
			get => _APP_TITLE;
			set => SetProperty(ref _APP_TITLE, value);
		}

		public string APP_SIZE
		{
			get => _APP_SIZE;
			set => SetProperty(ref _APP_SIZE, value);
		}

		public string IsAppStatusVisible
		{
			get => _IsAppStatusVisible;
			set => SetProperty(ref _IsAppStatusVisible, value);
		}

		public string APP_STATUS
		{
			get => _APP_STATUS;
			set => SetProperty(ref _APP_STATUS, value);
		}

		public string APP_OS
		{
			get => _APP_OS;
			set => SetProperty(ref _APP_OS, value);
		}

		public ImageSource App_logo
		{
			get => _App_logo;
			set => SetProperty(ref _App_logo, value);
		}

		public string UserAppStatus 
		{
			get => _UserAppStatus;
			set => SetProperty(ref _UserAppStatus, value);

		}

		public string Package_Name
		{
			get => _Package_Name;
			set => SetProperty(ref _Package_Name, value);

		}

		public int IsAppPublic
		{
			get => _IsAppPublic;
			set => SetProperty(ref _IsAppPublic, value);

		}

		public bool IsInstallingTextVisible
		{
			get => _IsInstallingTextVisible;
			set => SetProperty(ref _IsInstallingTextVisible, value);

		}

		public string InstallingText
		{
			get => _InstallingText;
			set => SetProperty(ref _InstallingText, value);
		}

		public bool IsUpdateVisible
		{
			get => _IsUpdateVisible;
			set => SetProperty(ref _IsUpdateVisible, value);
		}

		public string App_URL
		{
			get => _App_URL;
			set => SetProperty(ref _App_URL, value);
		}

		public bool IsPublic
		{
			get => _IsPublic;
			set => SetProperty(ref _IsPublic, value);
		}

		public int IsOnStore
		{
			get => _IsOnStore;
			set => SetProperty(ref _IsOnStore, value);
		}

		public string UriString
		{
			get => _UriString;
			set => SetProperty(ref _UriString, value);

		}

		public bool UpdatedPushNotification
		{
			get => _UpdatedPushNotification;
			set => SetProperty(ref _UpdatedPushNotification, value);
		}

    }
}
