/*
 * Converters that bind a selected-page value to controls. Each compares the bound value with
 * ConverterParameter, and ConvertBack returns the parameter only when a control reports true, so a
 * checked toggle selects its page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ElsaRa
{
    public class OtpPageVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hidden, not Collapsed, so pages that are not shown keep their layout space.
            return value.Equals(parameter) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing leaves the source unchanged when a button becomes unchecked, so
            // only the newly checked button sets the value.
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }

    public class EditAccountVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns a bool that is true when the value differs from the parameter.
            return !value.Equals(parameter) ? true : false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }

    public class ToggleButtonCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }

}
