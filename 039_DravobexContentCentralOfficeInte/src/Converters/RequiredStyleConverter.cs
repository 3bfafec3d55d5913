using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dravobex.ContentCentral.OfficeIntegration.Display.Converters
{
    /// <summary>
    /// Turns the required-field monitor's Active flag into a label's font weight: required fields
    /// are bold while the requirement check is active.
    /// </summary>
    public class RequiredStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool && (bool)value) ? FontWeights.Bold : FontWeights.Normal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
