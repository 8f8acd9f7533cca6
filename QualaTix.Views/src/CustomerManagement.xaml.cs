namespace QualaTix.Views
{
    /// <summary>
    /// CustomerManagement.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerManagement : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Code-behind stays empty; the customer grid is declared in the XAML.
        /// </summary>
        public CustomerManagement()
        {
            // Must run first so dgCustomerList exists before any code touches it.
            this.InitializeComponent();
        }
    }
}
