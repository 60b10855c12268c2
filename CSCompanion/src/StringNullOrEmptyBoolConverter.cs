/*
 * Yields true only for a string with at least one non-whitespace character; null, a non-string
 * value, "" and "   " all give false. Converting back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CSCompanion
{
    public class StringNullOrEmptyBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
