/*
 * Wraps an inner button in a reusable control. Whenever the Text dependency property changes, its
 * value is copied into the button's content. Clicks on the inner button are raised again as this
 * control's Click event.
 */
using System.Windows;
using System.Windows.Controls;

namespace QualaTix.CustomControl
{
    public partial class CustomCalendarMonthButton : UserControl
    {
        #region Dependency Properties

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(CustomCalendarMonthButton), new PropertyMetadata("", new PropertyChangedCallback(CustomCalendarMonthButton.TextChanged)));
        
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomCalendarMonthButton customCalendarMonthButton = d as CustomCalendarMonthButton;

            // A null Text leaves the old content in place. The callback does not run for the
            // default empty string, so the button shows its XAML content until Text is first set.
            if (e.NewValue != null) customCalendarMonthButton.btnMonth.Content = e.NewValue.ToString();
        }

        #endregion

        #region Public Event Handler

        public event RoutedEventHandler Click;

        #endregion

        #region Constructor

        public CustomCalendarMonthButton()
        {
            InitializeComponent();

            btnMonth.Click += BtnMonth_Click;
        }

        #endregion

        #region Event Handler

        private void BtnMonth_Click(object sender, RoutedEventArgs e)
        {
            // Passing this control as sender, not the inner button, lets handlers read Text from
            // the sender. The month and year pickers rely on this.
            if (Click != null) Click(this, e);
        }

        #endregion
    }
}
