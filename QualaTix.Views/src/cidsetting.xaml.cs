using System.Windows.Controls;

namespace QualaTix.Views
{
    /// <summary>
    /// CidSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CidSetting : UserControl
    {
        /// <summary>
        /// Panel holding the caller-ID call-manager settings controls.
        /// </summary>
        public CidSetting()
        {
            InitializeComponent();
        }
    }
}
