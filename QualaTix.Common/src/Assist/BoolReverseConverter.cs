/*
 * A WPF value converter that negates a boolean binding value in both directions. It can be used
 * directly as a XAML markup extension.
 */
using System;
using System.Collections.Generic;using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace QualaTix.Assist
{
    public sealed class BoolReverseConverter : MarkupExtension, IValueConverter
    {
        private static BoolReverseConverter converter;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-boolean value throws on the cast.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Every XAML use gets the same instance, which is created on first use and held in the
            // static field.
            return converter ?? (converter = new BoolReverseConverter());
        }
    }
}
