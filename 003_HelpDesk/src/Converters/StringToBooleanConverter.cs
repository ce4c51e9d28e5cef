using System;
using System.Globalization;
using Xamarin.Forms;

namespace HelpDesk.Converters
{
    /// <summary>True for a text that is not empty, as the office list shows only the fields it has.</summary>
    public class StringToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrWhiteSpace(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
