/*
 * Shows a nullable int as its text only when it is positive; null, zero and negatives all become
 * an empty string, e.g. 3 gives "3" and 0 gives "".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace CSCompanion
{
	public class CSDefaultNullableIntToNothingConverter : IValueConverter
	{
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed value that is not an int, such as a long, makes this cast throw.
            int? intValue = (int?)value;
            if (intValue != null)
            {
                if (intValue <= 0)
                {
                    return "";
                }
                else
                {
                    return intValue.ToString();
                }
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
	
}
