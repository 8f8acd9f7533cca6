/*
 * Code-behind for an address-input user control that clears both list selections each time the
 * control becomes visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// InputAddress.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class InputAddress : UserControl
    {
        public InputAddress()
        {
            InitializeComponent();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the Visible case resets, so hiding the control keeps the current selections.
            if(Visibility == Visibility.Visible)
            {
                // A SelectedIndex of -1 leaves the list with no selected item.
                lbShowBuildList.SelectedIndex = -1;
                lbShowEupmyeondongList.SelectedIndex = -1;
            }
        }
    }
}
