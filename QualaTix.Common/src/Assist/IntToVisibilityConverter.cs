/*
 * Turns a bound integer into Visibility: zero gives Visible, and any other number, negatives
 * included, gives Collapsed. Values that are not an int, null included, also give Visible. The
 * class acts as a markup extension that hands out one shared instance.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace QualaTix.Assist
{
    public class IntToVisibilityConverter : MarkupExtension, IValueConverter
    {
        private static IntToVisibilityConverter converter;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                int count = (int)value;
                if (count == 0)
                {
                    return Visibility.Visible;
                }else
                {
                    return Visibility.Collapsed;
                }
            }
                // A boxed long or any other numeric type fails the int test and lands here, so it
                // shows the element too.
                return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Lazily creates the single instance that all XAML uses share.
            return converter ?? (converter = new IntToVisibilityConverter());
        }
    }
}
