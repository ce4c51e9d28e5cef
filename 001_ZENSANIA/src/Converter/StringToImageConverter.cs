/*
 * Binding converter that builds a URI-based image source from the value's ToString text, which has
 * to parse as an absolute URI; ConvertBack only casts the value back to string.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace ZENSANIA.Converter
{
    public class StringToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSource.FromUri(new Uri(value.ToString()));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (string)value;
        }
    }
}
