/*
 * A RadioButton subclass that adds two image dependency properties, both defaulting to null, which
 * markup, styles or bindings can set; like any RadioButton, checking one in a group unchecks the
 * others.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QualaTix.CustomControl
{
	public partial class NavigationButton : RadioButton
	{
        public static readonly DependencyProperty OffIconImageSourceProperty =
				DependencyProperty.Register("OffIconImageSource", typeof(ImageSource), typeof(NavigationButton), new PropertyMetadata(null));
        public static readonly DependencyProperty OnIconImageSourceProperty =
				DependencyProperty.Register("OnIconImageSource", typeof(ImageSource), typeof(NavigationButton), new PropertyMetadata(null));

		/// <summary>
		/// XAML and bindings set the value through SetValue directly, so any logic added to these
		/// wrappers would not run for them.
		/// </summary>
		public ImageSource OffIconImageSource {
			get { return (ImageSource) GetValue(OffIconImageSourceProperty); }
			set { SetValue(OffIconImageSourceProperty, value); }
		}

		public ImageSource OnIconImageSource {
			get { return (ImageSource) GetValue(OnIconImageSourceProperty); }
			set { SetValue(OnIconImageSourceProperty, value); }
		}
		
		/// <summary>
		/// InitializeComponent loads the paired XAML and must run before any element declared there
		/// is used.
		/// </summary>
		public NavigationButton() {
			InitializeComponent();
		}
	}
}
