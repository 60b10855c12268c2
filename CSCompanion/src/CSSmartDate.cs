/*
 * Value converter that turns NodaTime LocalDate and LocalDateTime values, nullable or not, into
 * text through UserClockServiceSmartFormat using the user clock. It only answers for a string
 * target; any other target type, a null value or another value type yields null.
 */
using TeltaLor.Clock;
using NodaTime;
using Xamarin.Forms;

using System;
using System.Globalization;

namespace CSCompanion
{
	public class CSSmartDate : IValueConverter
	{
        private UserClockService _clock;
        public CSSmartDate()
		{
            // The clock is read once at construction, so App.clockService must be set before this
            // converter is created.
            _clock = App.clockService.Clock;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string smartDate = null; 
            if (targetType == typeof(String))
            {
                if (value is LocalDate)
                    smartDate = UserClockServiceSmartFormat.SmartDate(_clock,(LocalDate)value);
                else if (value is LocalDate?)
                    smartDate = UserClockServiceSmartFormat.SmartDate(_clock, (LocalDate?)value);
                else if (value is LocalDateTime)
                    smartDate = UserClockServiceSmartFormat.SmartDateTime(_clock, (LocalDateTime)value);
                else if (value is LocalDateTime?)
                    smartDate = UserClockServiceSmartFormat.SmartDateTime(_clock, (LocalDateTime?)value);
                
            }
            return smartDate;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
