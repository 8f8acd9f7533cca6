/*
 * Works as a single calendar day cell that wraps an inner button and text block from its XAML.
 * Clicks on the inner button are raised again through the control's own Click event, with this
 * control as sender. Setting Text copies the value into the text block through the property's
 * change callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// CustomCalendarDayButton.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomCalendarDayButton : UserControl
    {
        #region Action
        /// <summary>
        /// Backing delegate for Click. Add and remove swap it with a compare-and-exchange loop so
        /// concurrent subscriptions are not lost.
        /// </summary>
        private RoutedEventHandler _Click;
        public event RoutedEventHandler Click
        {
            add
            {
                RoutedEventHandler handler = _Click;
                RoutedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    var handler3 = (RoutedEventHandler)Delegate.Combine(handler2, value);
                    // CompareExchange returns the value it found, so the loop repeats whenever
                    // another thread changed _Click after it was read.
                    handler = System.Threading.Interlocked.CompareExchange(ref _Click, handler3, handler2);
                } while ((object)handler != (object)handler2);
            }
            remove
            {
                RoutedEventHandler handler = _Click;
                RoutedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    var handler3 = (RoutedEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _Click, handler3, handler2);
                } while ((object)handler != (object)handler2);
            }
        }
        #endregion 

        public CustomCalendarDayButton()
        {
            InitializeComponent();

            // Subscribed after InitializeComponent, because btnDay exists only once the XAML is
            // loaded.
            this.btnDay.Click += BtnDay_Click;
        }

        private void BtnDay_Click(object sender, RoutedEventArgs e)
        {
            if (_Click != null)
            {
                // Passes the inner button's event args on unchanged.
                _Click(this, e);
            }
        }

        public DateTime DateTime;

        /// <summary>
        /// The callback does not run for the default "", so txtDay keeps its XAML text until Text
        /// is first set.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(CustomCalendarDayButton), new PropertyMetadata("", TextChanged));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomCalendarDayButton control = d as CustomCalendarDayButton;

            // A null Text leaves txtDay showing its previous text.
            if (e.NewValue != null)
            {
                control.txtDay.Text = e.NewValue.ToString();
            }
        }
    }
}
