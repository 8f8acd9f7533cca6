/*
 * Wraps an inner button, btnMain, as a toggle: each click flips IsChecked, and the button shows a
 * checked or an unchecked set of text, foreground and background. OnRender is where btnMain is
 * brought in line with the current state, and it also sets the font weight. The property-changed
 * callbacks copy a new value onto btnMain straight away, but only when that property belongs to
 * the state now shown. A value for the other state waits until the next render.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QualaTix.CustomControl
{
	public partial class CheckBoxButton : UserControl
	{
		/// <summary>
		/// AffectsRender makes WPF re-run OnRender when IsChecked changes through a binding or
		/// SetValue, which skips the CLR setter. Two-way binding by default sends click toggles
		/// back to the bound source.
		/// </summary>
		public static readonly DependencyProperty IsCheckedProperty =
			DependencyProperty.Register("IsChecked", typeof(bool), typeof(CheckBoxButton),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(CheckBoxButton),
				new PropertyMetadata("", TextChanged));

		public static readonly DependencyProperty OnTextProperty =
			DependencyProperty.Register("OnText", typeof(string), typeof(CheckBoxButton),
				new PropertyMetadata("", OnTextChanged));

		public static readonly DependencyProperty OnForegroundProperty =
			DependencyProperty.Register("OnForeground", typeof(Brush), typeof(CheckBoxButton),
				new PropertyMetadata((Brush)new BrushConverter().ConvertFrom("#999999"), OnForegroundChanged));

		public static readonly DependencyProperty OffForegroundProperty =
			DependencyProperty.Register("OffForeground", typeof(Brush), typeof(CheckBoxButton),
				new PropertyMetadata((Brush)new BrushConverter().ConvertFrom("#999999"), OffForegroundChanged));

		public static readonly DependencyProperty OnBackgroundProperty =
			DependencyProperty.Register("OnBackground", typeof(Brush), typeof(CheckBoxButton),
				new PropertyMetadata(Brushes.Transparent, OnBackgroundChanged));

		public static readonly DependencyProperty OffBackgroundProperty =
			DependencyProperty.Register("OffBackground", typeof(Brush), typeof(CheckBoxButton),
				new PropertyMetadata(Brushes.Transparent, OffBackgroundChanged));

		public bool IsChecked
		{
			get
			{
				return (bool)GetValue(IsCheckedProperty);
			}
			set
			{
				SetValue(IsCheckedProperty, value);
				// Schedules OnRender so btnMain switches to the other state's text and brushes.
				InvalidateVisual();
			}
		}

		public string Text
		{
			get
			{
				return (string)GetValue(TextProperty);
			}
			set
			{
				SetValue(TextProperty, value);
			}
		}

		public string OnText
		{
			get
			{
				return (string)GetValue(OnTextProperty);
			}
			set
			{
				SetValue(OnTextProperty, value);
			}
		}

		public Brush OnForeground
		{
			get
			{
				return (System.Windows.Media.Brush)GetValue(OnForegroundProperty);
			}
			set
			{
				SetValue(OnForegroundProperty, value);
			}
		}

		public Brush OffForeground
		{
			get
			{
				return (Brush)GetValue(OffForegroundProperty);
			}
			set
			{
				SetValue(OffForegroundProperty, value);
			}
		}

		public Brush OnBackground
		{
			get
			{
				return (Brush)GetValue(OnBackgroundProperty);
			}
			set
			{
				SetValue(OnBackgroundProperty, value);
			}
		}

		public Brush OffBackground
		{
			get
			{
				return (Brush)GetValue(OffBackgroundProperty);
			}
			set
			{
				SetValue(OffBackgroundProperty, value);
			}
		}

		/// <summary>
		/// While checked, a new Text is only stored. It reaches btnMain when OnRender runs after
		/// the control is unchecked.
		/// </summary>
		private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CheckBoxButton checkBoxButton = d as CheckBoxButton;

			if (checkBoxButton != null && !checkBoxButton.IsChecked)
				checkBoxButton.btnMain.Content = (string)e.NewValue;
		}

		/// <summary>
		/// Mirrors TextChanged: a new OnText is applied at once only while checked.
		/// </summary>
		private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CheckBoxButton checkBoxButton = d as CheckBoxButton;

			if (checkBoxButton != null && checkBoxButton.IsChecked)
				checkBoxButton.btnMain.Content = (string)e.NewValue;
		}

		/// <summary>
		/// Like the text callbacks, each brush callback updates btnMain only when its state is the
		/// one shown.
		/// </summary>
		private static void OnForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CheckBoxButton checkBoxButton = d as CheckBoxButton;

			if (checkBoxButton != null && checkBoxButton.IsChecked)
				checkBoxButton.btnMain.Foreground = (Brush)e.NewValue;
		}

		private static void OffForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CheckBoxButton checkBoxButton = d as CheckBoxButton;

			if (checkBoxButton != null && !checkBoxButton.IsChecked)
				checkBoxButton.btnMain.Foreground = (Brush)e.NewValue;
		}

		private static void OnBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CheckBoxButton checkBoxButton = d as CheckBoxButton;

			if (checkBoxButton != null && checkBoxButton.IsChecked)
				checkBoxButton.btnMain.Background = (Brush)e.NewValue;
		}

		private static void OffBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CheckBoxButton checkBoxButton = d as CheckBoxButton;

			if (checkBoxButton != null && !checkBoxButton.IsChecked)
				checkBoxButton.btnMain.Background = (Brush)e.NewValue;
		}

		/// <summary>
		/// Sets btnMain's content, brushes and font weight from IsChecked, using the checked-state
		/// or unchecked-state properties.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);

			if (IsChecked)
			{
				// An empty OnText leaves the content as it was. For example, with Text "Hot" and
				// OnText "", checking keeps "Hot" but turns it extra bold with the On brushes.
				if (!string.IsNullOrEmpty(OnText))
					btnMain.Content = OnText;

				btnMain.Foreground = OnForeground;
				btnMain.Background = OnBackground;
				btnMain.FontWeight = FontWeights.ExtraBold;
			}
			else
			{
				// Text is applied even when empty, so the unchecked state always shows Text.
				btnMain.Content = Text;

				btnMain.Foreground = OffForeground;
				btnMain.Background = OffBackground;
				btnMain.FontWeight = FontWeights.Normal;
			}
		}

		public CheckBoxButton()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Goes through the IsChecked setter, so InvalidateVisual runs and the change reaches any
		/// two-way binding.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			IsChecked = !IsChecked;
		}
	}
}
