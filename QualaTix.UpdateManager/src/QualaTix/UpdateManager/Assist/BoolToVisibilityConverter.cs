using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace QualaTix.UpdateManager.Assist
{
    public sealed class BoolToVisibilityConverter : MarkupExtension, IValueConverter
    {
        static private BoolToVisibilityConverter converter;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = value is bool && (bool)value;

            return result ? Visibility.Visible : Visibility.Collapsed;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (converter == null)
                converter = new BoolToVisibilityConverter();

            return converter;
        }
    }
}
