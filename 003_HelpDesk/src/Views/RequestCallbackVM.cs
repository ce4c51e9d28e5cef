/*
 * View model for a callback request screen. It collects a phone number, problem text, time zone
 * label, date and time. It checks connectivity and, for same-day requests, a 30-minute lead, then
 * builds a ScheduleCallbackReq and sends it through WebServiceMethods. The constructor seeds the
 * date range, phone number and zone label from DataModel, and the TimeZonesList page is handed
 * this same instance. IsLblEnabled is a busy flag shared by the submit and zone commands, so a
 * second tap is ignored while one is running. Submit converts the chosen time into
 * "Asia/Calcutta", adds the stored region name, and reports the outcome through alerts around a
 * loading popup.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using HelpDesk.Database;
using HelpDesk.Model;
using HelpDesk.Miscellaneous;
using HelpDesk.Model.ServiceModel;
using HelpDesk.Views;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace HelpDesk.Views
{
    public class RequestCallbackVM : ObservableObject
    {
        /// <summary>
        /// Busy flag shared by both commands; it starts true so the first tap is accepted.
        /// </summary>
        private bool _isLblEnabled = true;
        private INavigation navigation;
        /// <summary>
        /// Holds SelectedDate as a short date string; both AsyncSubmitCommand and Submit overwrite
        /// it, and the success message reads it.
        /// </summary>
        public String date;
        AddressDatabase _database;

        /// <summary>
        /// Used only by the same-day check, where it holds the selected time minus the device's
        /// current time of day.
        /// </summary>
        TimeSpan interval;
        /// <summary>
        /// Expression-bodied, so each read of these properties builds a new Command around the same
        /// handler.
        /// </summary>
        public ICommand SubmitCommand => new Command(AsyncSubmitCommand);
        public ICommand TimeZoneCommand => new Command(AsyncZoneCommand);
        public ICommand BackCommand => new Command(AsyncBackCommand);
        /// <summary>
        /// Pops the current page; any exception from the pop is caught and dropped.
        /// </summary>
        private async void AsyncBackCommand()
        {
            try
            {
                await navigation.PopAsync();
            }
            catch (Exception e)
            {
            }
        }

        public bool IsLblEnabled
        {
            get
            {
                return _isLblEnabled;
            }
            set
            {
                SetProperty(ref _isLblEnabled, value);
            }
        }

        private DateTime mindate;
        public DateTime MinDate
        {
            set
            {
                SetProperty(ref mindate, value);
            }
            get
            {
                return this.mindate;
            }
        }
        private DateTime maxDate;
        public DateTime MaxDate
        {
            set
            {
                SetProperty(ref maxDate, value);
            }
            get
            {
                return this.maxDate;
            }
        }

        /// <summary>
        /// MinDate is today at midnight, while MaxDate is one month ahead and keeps the current
        /// time of day. The phone number is copied only when the stored contact is non-empty. The
        /// zone label is built only when a time zone response exists; otherwise SelectedZone stays
        /// null and Submit asks for all fields.
        /// </summary>
        public RequestCallbackVM(INavigation navigation, String selectedTmZne)
        {
            this.navigation = navigation;
            Placeholder = "Enter your incident details here";

            MinDate = DateTime.Now.Date;
            MaxDate = DateTime.Now.AddMonths(1);
            _database = new AddressDatabase();

            if (!String.IsNullOrEmpty(DataModel.empContactResponse))
            {
                PhoneNumber = DataModel.empContactResponse;
            }
            if (DataModel.timeZoneResponse != null)
            {
                SelectedZone = ConvertToTime();
            }
        }

        private DateTime selectedDate = DateTime.Now.AddMinutes(31).Date;

        public DateTime SelectedDate
        {
            set
            {
                SetProperty(ref selectedDate, value);
            }
            get
            {
                return this.selectedDate;
            }
        }

        /// <summary>
        /// Defaults to 31 minutes ahead so the 30-minute check passes if the user submits
        /// immediately; past midnight that is the next day's time (and SelectedDate's day).
        /// </summary>
        private TimeSpan selectedTime = DateTime.Now.AddMinutes(31).TimeOfDay;

        public TimeSpan SelectedTime
        {
            set
            {
                SetProperty(ref selectedTime, value);
            }
            get
            {
                return this.selectedTime;
            }
        }

        private string _selectedZone;

        public string SelectedZone
        {
            set
            {
                SetProperty(ref _selectedZone, value);
            }
            get
            {
                return this._selectedZone;
            }
        }

        private string placeholder;

        public string Placeholder
        {
            set
            {
                SetProperty(ref placeholder, value);
            }
            get
            {
                return this.placeholder;
            }
        }

        private string problemText;

        public string ProblemText
        {
            set
            {
                SetProperty(ref problemText, value);
            }
            get
            {
                return this.problemText;
            }
        }

        private string phoneNumber;

        public string PhoneNumber
        {
            set
            {
                SetProperty(ref phoneNumber, value);
            }
            get
            {
                return this.phoneNumber;
            }
        }

        /// <summary>
        /// Clears IsLblEnabled for the whole check and submit, and restores it at the end however
        /// the attempt ends.
        /// </summary>
        public async void AsyncSubmitCommand()
        {
            if (!IsLblEnabled)
            {
                return;
            }
            IsLblEnabled = false;

            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    date = SelectedDate.ToShortDateString();

                    // The dates are compared as short date strings, so only a same-day selection
                    // gets the 30-minute check and a later day goes straight to Submit.
                    if (date == DateTime.Now.Date.ToShortDateString())
                    {
                        // Measured against the device clock, whatever zone is selected. For
                        // example, at 14:10 a pick of 14:30 gives 20 minutes and is rejected; a
                        // time already past gives a negative interval, which is rejected too.
                        interval = SelectedTime - DateTime.Now.TimeOfDay;

                        if (interval < TimeSpan.FromMinutes(30))
                        {
                            await CommonAlerts.ShowAlert("Alert", message: "Please select Time more than 30 mins from current time");
                        }
                        else
                        {
                            // Submit is awaited, so IsLblEnabled stays off until the request
                            // finishes.
                            await Submit();
                        }
                    }
                    else
                    {
                        await Submit();
                    }

                }

                else
                {
                    await CommonAlerts.ShowAlert("Alert", message: "Please check your internet connection");
                }
            }
            catch (Exception e)
            {
            }
            // Reached after success, after an alert, and after a caught exception, so the buttons
            // always come back.
            IsLblEnabled = true;
        }

        /// <summary>
        /// The flag is cleared once the push completes, so it only blocks a second push while the
        /// first is in progress.
        /// </summary>
        public async void AsyncZoneCommand()
        {
            if (!IsLblEnabled)
            {
                return;
            }
            IsLblEnabled = false;

            await navigation.PushAsync(new TimeZonesList(this));

            IsLblEnabled = true;
        }

        /// <summary>
        /// Turns DataModel.timeZoneResponse.rawOffset, treated as seconds, into a "(GMT±hh:mm)
        /// zoneId" label.
        /// </summary>
        private String ConvertToTime()
        {
            var timeOffset = Convert.ToInt32(DataModel.timeZoneResponse.rawOffset);
            String Sign = "";
            if (timeOffset < 0)
            {
                Sign = "-";
            }
            else
            {
                Sign = "+";
            }
            // C# integer division truncates toward zero, so hours and leftover minutes share the
            // offset's sign. For example, 19800 gives 5 and 30, and -12600 gives -3 and -30, shown
            // as "-03:30" after Math.Abs.
            var hoursOffset = (timeOffset / 3600);
            var minutes = timeOffset % 3600;
            var minutesOffset = minutes / 60;

            var hour1 = Math.Abs(hoursOffset);
            var min1 = Math.Abs(minutesOffset);
            var hour = hour1.ToString();
            var min = min1.ToString();

            // Pads single digits to two, so 5 becomes "05".
            if (hour1 < 10)
            {
                hour = hour.Insert(0, "0");
            }

            if (min1 < 10)
            {
                min = min.Insert(0, "0");
            }

            // The zone id after ") " is what Submit later cuts out to look up the zone.
            return ("(GMT" + Sign + hour + ":" + min + ") " + DataModel.timeZoneResponse.timeZoneId);
        }

        private async Task Submit()
        {
            date = SelectedDate.ToShortDateString();
            // All three fields must be non-empty, and problem text equal to the placeholder counts
            // as empty; otherwise no popup is shown and nothing is sent.
            if (!String.IsNullOrEmpty(PhoneNumber) && !String.IsNullOrEmpty(ProblemText) && !String.IsNullOrEmpty(SelectedZone) && ProblemText != Placeholder)
            {
                LoadingPopup li = new LoadingPopup(null, "Sending Request, Please Wait...");
                await navigation.PushPopupAsync(li);

                ScheduleCallbackReq scheduleCallback = new ScheduleCallbackReq();
                scheduleCallback.IssueDetails = ProblemText;
                scheduleCallback.ContactNo = PhoneNumber;
                scheduleCallback.TimeZone = SelectedZone;
                // This short date form is replaced before sending by the sortable form built
                // further down.
                scheduleCallback.ScheduledDate = SelectedDate.ToShortDateString();
                // The colon is escaped because custom TimeSpan formats need literal characters
                // escaped.
                scheduleCallback.ScheduledTime = SelectedTime.ToString(@"hh\:mm");
                scheduleCallback.Token = DataModel.Token;
                scheduleCallback.SessionID = DataModel.SessionId;

                try
                {
                    // If either zone id is not found on the device, the lookup throws; ISTDate and
                    // ISTTime then stay unset, but the request is still sent.
                    TimeZoneInfo INDIAN_ZONE = TimeZoneInfo.FindSystemTimeZoneById("Asia/Calcutta");
                    // The selected time is in the chosen zone, whose id follows the "(GMT+hh:mm) "
                    // label of SelectedZone; it is read as Unspecified whatever its Kind, because
                    // ConvertTime refuses a Local time whose source zone is not the device's.
                    TimeZoneInfo selectedZone = TimeZoneInfo.FindSystemTimeZoneById(SelectedZone.Substring(SelectedZone.IndexOf(") ") + 2));
                    DateTime dtInAnotherZone = TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(SelectedDate.Add(SelectedTime), DateTimeKind.Unspecified), selectedZone, INDIAN_ZONE);

                    // The "s" sortable pattern gives yyyy-MM-ddTHH:mm:ss with a zero time part
                    // here. For example, 10:00 picked in a GMT+00:00 zone becomes 15:30, because
                    // Asia/Calcutta is five and a half hours ahead.
                    string date = string.Format("{0:s}", dtInAnotherZone.Date);
                    scheduleCallback.ISTDate = date;
                    string time = dtInAnotherZone.TimeOfDay.ToString(@"hh\:mm");
                    scheduleCallback.ISTTime = time;
                }

                catch (Exception e)
                {

                }

                // The region comes from the local AddressDatabase; when none is stored, RegionName
                // is left unset.
                RegionDetails regionDetails = await _database.GetSelectedRegion();
                if (regionDetails != null)
                {
                    scheduleCallback.RegionName = regionDetails.RegionName;
                }

                // Same "s" pattern, applied to the unconverted selected date.
                var stringdate = string.Format("{0:s}", SelectedDate);

                scheduleCallback.ScheduledDate = stringdate;

                ScheduleCallbackResp response = await WebServiceMethods.SubmitCallbackDetails(scheduleCallback);
                // The loading popup is removed before the response is examined, so each branch
                // below starts with it gone.
                await navigation.PopPopupAsync();

                // An ErrorID of 1 is treated as success, and the returned token replaces the
                // stored one for later calls.
                if (response != null && response.ErrorID == 1)
                {
                    DataModel.Token = response.Token;
                    // The time and date in this message are as picked in the chosen zone, not the
                    // converted values.
                    await CommonAlerts.ShowAlert("Your request is sent", "success.png", "We have received your request. One of our executive will call you at " + SelectedTime.ToString(@"hh\:mm") + "(" + date + ") to resolve your problem");
                    // Leaves the request screen only after a successful send.
                    await navigation.PopAsync();
                }
                else if (response == null)
                {
                    // The loading popup is closed above; the pause lets the alert show before the
                    // alert itself is removed.
                    await CommonAlerts.ShowAlert("Your request failed", null, "Internal Server Error", null, null, 0, false);
                    await System.Threading.Tasks.Task.Delay(2000);
                    await navigation.PopPopupAsync();
                }
                else if (response.Message == null)
                {
                    // A response without a message gets the same generic text as a missing
                    // response.
                    await CommonAlerts.ShowAlert("Your request failed", null, "Internal Server Error", null, null, 0, false);
                    await System.Threading.Tasks.Task.Delay(2000);
                    await navigation.PopPopupAsync();
                }

                else
                {
                    // The server's own message is shown, then removed after the same two-second
                    // pause.
                    await CommonAlerts.ShowAlert("Your request failed", null, response.Message, null, null, 0, false);
                    await System.Threading.Tasks.Task.Delay(2000);
                    await navigation.PopPopupAsync();
                }
            }
            else
            {
                // Shown for any missing field, including a null zone when no time zone response
                // was loaded.
                await CommonAlerts.ShowAlert("Alert", message: "Please enter details in all fields");
            }
        }
    }
}
