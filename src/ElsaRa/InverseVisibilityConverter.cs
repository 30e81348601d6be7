/*
 * Inverts a bound value for one-way WPF bindings, treating it as a Visibility or a bool according
 * to the binding's target type.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ElsaRa
{
    public class InverseVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(Visibility))
            {
                // Only Visible maps to Hidden, which keeps the layout space; both Hidden and
                // Collapsed map to Visible. A value that is not a Visibility throws on the cast.
                if ((Visibility)value == Visibility.Visible)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
            else if (targetType == typeof(bool))
            {
                // Unboxing throws when value is null or not a bool.
                bool boolValue = (bool)value;
                if (boolValue == true)
                    return false;
                else
                    return true;
            }
            else
                throw new InvalidOperationException("The target must be a Visibility or boolean");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException(); //This will happen only if the databinding is set to Two way.
        }
        #endregion
    }

}
