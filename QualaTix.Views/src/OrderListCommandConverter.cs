using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.Views
{
    /// <summary>
    /// Builds the OrderListCommand that OrderListBaseVM.OrderReceiveListCommand takes: the bound
    /// order as Order and the ConverterParameter (an OrderReceiveListCommandType name) as Type.
    /// </summary>
    public sealed class OrderListCommandConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var command = new OrderListCommand();
            // The parameter must be a member name or numeric value of OrderReceiveListCommandType.
            // A null ConverterParameter or an unknown name throws, so a typo in XAML fails when
            // the binding converts.
            command.Type = (OrderReceiveListCommandType)Enum.Parse(typeof(OrderReceiveListCommandType), parameter.ToString());
            command.SetOrderInfo(value);
            return command;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself lets XAML use the converter inline as a markup extension without
            // declaring a resource.
            return this;
        }
    }

    /// <summary>
    /// Builds the CustomerListCommand that CustomerManagementVM.CustomerListCommand takes: the
    /// bound customer as Customer and the ConverterParameter (a CustomerListCommandType name) as
    /// Type.
    /// </summary>
    public sealed class CustomerListCommandConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var command = new CustomerListCommand();
            command.Type = (CustomerListCommandType)Enum.Parse(typeof(CustomerListCommandType), parameter.ToString());
            // A bound item that is not a Customer leaves Customer null instead of throwing.
            command.Customer = value as Customer;
            return command;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
