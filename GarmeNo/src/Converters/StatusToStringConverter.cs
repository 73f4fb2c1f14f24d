/*
 * Binding converter that shows any value through its ToString and gives null for null; converting
 * back from the UI is not supported and always throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace GarmeNo.Converters
{
    /// <summary>
    /// Shows a status as its name.
    /// </summary>
    public class StatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
