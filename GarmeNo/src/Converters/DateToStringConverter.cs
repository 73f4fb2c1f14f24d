using System;
using System.Globalization;
using Xamarin.Forms;

namespace GarmeNo.Converters
{
    /// <summary>
    /// Shows a server or stored date in local time, as "05 Mar 2024 2:30 PM"; no date shows
    /// nothing.
    /// </summary>
    public class DateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
                return "";
            // SQLite gives dates back with no kind; ToLocalTime counts those as UTC, as they are.
            return date.ToLocalTime().ToString("dd MMM yyyy h:mm tt", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
