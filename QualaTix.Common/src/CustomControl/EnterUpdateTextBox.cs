/*
 * A WPF TextBox that pushes its bound Text to the source when Return is pressed and selects all
 * its text on mouse down or focus. With IsNumberOnly set, typed input with any non-digit is
 * rejected, and pasted text is reduced to its digits or cancelled. An emptied box is reset to "0"
 * unless IsEmptyEnable is true. On OS major version 5, TextChanged compares comma counts against
 * _lastText to move the caret past added commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace QualaTix.CustomControl
{
	public class EnterUpdateTextBox : TextBox
	{
		/// <summary>
		/// Defaults to false, so the box accepts any text unless this is set.
		/// </summary>
		public static readonly DependencyProperty IsNumberOnlyProperty =
			DependencyProperty.Register("IsNumberOnly", typeof(bool), typeof(EnterUpdateTextBox), new PropertyMetadata(default(bool)));

		public bool IsNumberOnly
		{
			get
			{
				return (bool)GetValue(IsNumberOnlyProperty);
			}
			set
			{
				SetValue(IsNumberOnlyProperty, value);
			}
		}

		/// <summary>
		/// Read only while IsNumberOnly is true; when false, the default, clearing the box writes
		/// "0".
		/// </summary>
		public static readonly DependencyProperty IsEmptyEnableProperty = DependencyProperty.Register("IsEmptyEnable", typeof(bool), typeof(EnterUpdateTextBox), new PropertyMetadata(default(bool)));

		public bool IsEmptyEnable
		{
			get
			{
				return (bool)GetValue(IsEmptyEnableProperty);
			}
			set
			{
				SetValue(IsEmptyEnableProperty, value);
			}
		}


		public EnterUpdateTextBox()
		{
            TextChanged += EnterUpdateTextBox_TextChanged;
            PreviewMouseDown += EnterUpdateTextBox_PreviewMouseDown;
			GotFocus += EnterUpdateTextBox_GotFocus;
            PreviewKeyDown += EnterUpdateTextBox_PreviewKeyDown;

            PreviewTextInput += EnterUpdateTextBox_PreviewTextInput;
			DataObject.AddPastingHandler(this, EnterUpdateTextBox_Pasting);
		}

        /// <summary>
        /// Text as it stood after the previous TextChanged, used to count commas added by an edit.
        /// </summary>
        private string _lastText = string.Empty;

        private void EnterUpdateTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (IsNumberOnly)
			{
				// Assigning "0" raises TextChanged again; that nested call sees non-empty text and
				// falls through, and _lastText still ends as "0".
				if (!IsEmptyEnable && string.IsNullOrEmpty(((TextBox)sender).Text))
				{
					((TextBox)sender).Text = "0";
					_lastText = Text;
					return;
				}
			}

			if (Environment.OSVersion.Version.Major != 5 || !IsNumberOnly)
				return;

            int c = 0, d = 0;
            if (_lastText != null)
                c = _lastText.Split(',').Count();
			
            d = Text.Split(',').Count();

            // Example: _lastText "1,234" splits into 2 parts, and new text "12,345,6" splits into
            // 3, so a caret not at the end moves right by 1.
            if (c < d && CaretIndex < Text.Length)
                CaretIndex += d - c;

			_lastText = Text;
        }

        private void EnterUpdateTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textBox = sender as TextBox;
            // BeginInvoke queues SelectAll so it runs after the current mouse event has been
            // handled.
            textBox?.Dispatcher.BeginInvoke(new Action(() => textBox.SelectAll()), new object[] { });
        }

        private void EnterUpdateTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            textBox?.Dispatcher.BeginInvoke(new Action(() => textBox.SelectAll()), new object[] { });
        }

        private void EnterUpdateTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Null when Text has no binding, so Return then does nothing.
                BindingExpression expression = GetBindingExpression(TextProperty);
                if (expression != null)
                    expression.UpdateSource();
            }
        }


        private void EnterUpdateTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (IsNumberOnly)
            {
                Regex regex = new Regex("[^0-9]+");
                // Handled blocks the input: "5" passes, while "-" or "." is dropped.
                e.Handled = regex.IsMatch(e.Text);
            }
        }

        private void EnterUpdateTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
			if (IsNumberOnly)
			{
				if (e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
				{
					string pastedText = e.SourceDataObject.GetData(DataFormats.UnicodeText, true) as string ?? "";
					// For example, "1,2a3" is pasted as "123".
					string cleanText = new string(pastedText.Where(x => char.IsDigit(x)).ToArray());

					if (cleanText.Length == 0)
					{
						//Cancel paste - not valid contents
						e.CancelCommand();
					}
					else
					{
						DataObject dataObject = new DataObject();
						dataObject.SetData(DataFormats.UnicodeText, cleanText);
						e.DataObject = dataObject;
						e.FormatToApply = DataFormats.UnicodeText;
					}
				}
				else
				{
					//Cancel paste - not text
					e.CancelCommand();
				}
			}
            
        }
    }
}
