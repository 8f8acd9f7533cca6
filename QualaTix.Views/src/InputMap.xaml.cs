/*
 * Code-behind for a user control with a bindable flag that shows or collapses its map-clear button
 * whenever the flag's value changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Views
{
    public partial class InputMap : UserControl
    {
        /// <summary>
        /// Defaults to false, and a default value never raises the change callback, so the button
        /// keeps its XAML visibility until the value is first set.
        /// </summary>
        public static readonly DependencyProperty IsShowMapClearButtonProperty = DependencyProperty.Register("IsShowMapClearButton",
            typeof(Boolean),
            typeof(InputMap),
            new PropertyMetadata(false, IsShowMapClearButtonChanged));

        public Boolean IsShowMapClearButton
        {
            get { return (Boolean)GetValue(IsShowMapClearButtonProperty); }
            set { SetValue(IsShowMapClearButtonProperty, value); }
        }

        public InputMap()
        {
            InitializeComponent();
        }

        private static void IsShowMapClearButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var Receipt = d as InputMap;
            // Collapsed rather than Hidden, so the hidden button takes no layout space.
            Receipt.btnMapClear.Visibility = Receipt.IsShowMapClearButton ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
