/*
 * Maps a bound bool to Visibility for WPF bindings and back, with a bool converter parameter of
 * true inverting the mapping in both directions; the shared Instance field lets bindings reuse one
 * converter.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TorleLin.Helper.WPF
{
    /// <summary>
    /// ConverterBoolToVisibility
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class ConverterBoolToVisiblity : IValueConverter
    {
        public static ConverterBoolToVisiblity Instance = new ConverterBoolToVisiblity();

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var val = (bool)value;

            // Only a boxed bool parameter inverts; a string such as "True" given as
            // ConverterParameter in XAML fails the is-bool test and leaves the value as is.
            if (parameter is bool && (bool)parameter)
                val = !val;

            return val ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility = (Visibility)value;

            // Hidden is folded into Collapsed, so any value other than Visible reads back as false
            // before the optional inversion.
            if (visibility == Visibility.Hidden)
                visibility = Visibility.Collapsed;

            if (parameter is bool && (bool)parameter)
            {
                if (visibility == Visibility.Visible)
                    visibility = Visibility.Collapsed;
                else
                    visibility = Visibility.Visible;
            }

            return visibility == Visibility.Visible;
        }
    }
}
