/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace QualaTix.Views
{
    public partial class OrderHistory : UserControl
    {
        public OrderHistory()
        {
            InitializeComponent();
        }
    }
}
