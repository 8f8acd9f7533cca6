/*
 * Maps a boolean binding value to Visibility in reverse: true collapses the element, while false,
 * null or any non-boolean value leaves it Visible. The conversion runs one way only, and the class
 * doubles as a markup extension that returns one shared instance.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace QualaTix.Assist
{
    public sealed class BoolToInVisibilityConverter : MarkupExtension, IValueConverter
    {
        private static BoolToInVisibilityConverter converter;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool && (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The instance is created on first use and reused by every later XAML reference.
            return converter ?? (converter = new BoolToInVisibilityConverter());
        }
    }
}
