using System.Windows;
using System.Windows.Controls;

namespace QualaTix.CustomControl
{
    public partial class CustomCalendarYearButton : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// The empty default does not raise TextChanged, so the inner button keeps its own content
        /// until Text is first set to a different value.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(CustomCalendarYearButton), new PropertyMetadata("", new PropertyChangedCallback(CustomCalendarYearButton.TextChanged)));
        
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Keeps the inner button's label in step with Text. A null value is skipped, so the
        /// previous label stays in place.
        /// </summary>
        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomCalendarYearButton customCalendarYearButton = d as CustomCalendarYearButton;

            if (e.NewValue != null) customCalendarYearButton.btnYear.Content = e.NewValue.ToString();
        }

        #endregion

        #region Public Event Handler

        /// <summary>
        /// This is a plain CLR event, not a routed one, so it does not bubble and handlers must be
        /// attached to this control directly.
        /// </summary>
        public event RoutedEventHandler Click;

        #endregion

        #region Constructor

        public CustomCalendarYearButton()
        {
            InitializeComponent();

            // Attached after InitializeComponent, because btnYear exists only once the XAML has
            // loaded.
            btnYear.Click += BtnYear_Click;
        }

        #endregion

        #region Event Handler

        private void BtnYear_Click(object sender, RoutedEventArgs e)
        {
            // Raised with this control as sender, not the inner button, because
            // CustomCalendarSelectYear casts the sender to this type to read Text.
            if (Click != null) Click(this, e);
        }

        #endregion
    }
}
