namespace QualaTix.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// DateSelection.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DateSelection : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DateSelection"/> class.
        /// </summary>
        public DateSelection()
        {
            // Loads the layout declared in the XAML. The control has no other code.
            this.InitializeComponent();
        }
    }
}
