using System.Windows;
using System.Windows.Controls;

namespace QualaTix.CustomControl
{
    /// <summary>
    /// AddMenuButton.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddMenuButton : UserControl
    {
        public AddMenuButton()
        {
            InitializeComponent();
            // Loaded fires again when the control re-enters the visual tree after Unloaded, and
            // that is when the saved subscribers come back.
            Loaded += RestoreClickSubscribers;
        }

        private RoutedEventHandler _unloadedClick;

        private void RestoreClickSubscribers(object sender, RoutedEventArgs e)
        {
            // Handlers the host added while the control was unloaded take precedence over the
            // saved ones.
            if (Click == null)
            {
                Click = _unloadedClick;
            }
            _unloadedClick = null;
        }

        public event RoutedEventHandler Click;

        /// <summary>
        /// Re-raises the inner button's click with this control as sender and the original event
        /// args.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Click?.Invoke(this, e);
        }

        /// <summary>
        /// Drops every subscriber on unload. A reloaded instance gets its previous subscribers
        /// back unless the host has subscribed again.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            _unloadedClick = Click;
            Click = null;
        }
    }
}
