namespace QualaTix.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// ChartOption.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ChartOption : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChartOption"/> class.
        /// </summary>
        public ChartOption()
        {
            // Loads the layout declared in the XAML. The control has no other code.
            this.InitializeComponent();
        }
    }
}
