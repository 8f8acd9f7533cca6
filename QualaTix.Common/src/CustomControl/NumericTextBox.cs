/*
 * A WPF text box that, when IsNumberOnly is set, keeps its text to digits and selects all of its
 * text on focus or mouse press. Typed keys, text composition and pastes are filtered before they
 * reach the text, and TextChanged strips any non-digits that still get through. Unless
 * IsEmptyEnable is set, TextChanged also turns empty text into "0". Pressing Enter pushes Text to
 * its binding source.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualaTix.CustomControl
{
    public class NumericTextBox : TextBox
    {
        /// <summary>
        /// 숫자만 바인딩이 가능 할때 사용
        /// </summary>
        public static readonly DependencyProperty IsNumberOnlyProperty = DependencyProperty.Register("IsNumberOnly", typeof(bool), typeof(NumericTextBox), new PropertyMetadata(false));
        public bool IsNumberOnly
        {
            get { return (bool)GetValue(IsNumberOnlyProperty); }
            set { SetValue(IsNumberOnlyProperty, value); }
        }

        /// <summary>
        /// When false, and IsNumberOnly is true, TextChanged replaces empty text with "0".
        /// </summary>
        public static readonly DependencyProperty IsEmptyEnableProperty = DependencyProperty.Register("IsEmptyEnable", typeof(bool), typeof(NumericTextBox), new PropertyMetadata(false));
        public bool IsEmptyEnable
        {
            get { return (bool)GetValue(IsEmptyEnableProperty); }
            set { SetValue(IsEmptyEnableProperty, value); }
        }

        /// <summary>
        /// The text as it stood at the end of the last TextChanged pass that got past the early
        /// returns.
        /// </summary>
        private string _lastText = string.Empty;

        public NumericTextBox()
        {
            this.GotFocus += new RoutedEventHandler(NumericTextBox_GotFocus);
            this.PreviewKeyDown += new KeyEventHandler(NumericTextBox_PreviewKeyDown);
            this.PreviewMouseDown += new MouseButtonEventHandler(NumericTextBox_PreviewMouseDown);
            this.PreviewTextInput += new TextCompositionEventHandler(NumericTextBox_PreviewTextInput);
            this.TextChanged += new TextChangedEventHandler(NumericTextBox_TextChanged);

            // 붙여넣기 시 숫자만 허용
            DataObject.AddPastingHandler(this, NumericTextBox_Pasting);
        }


        private void NumericTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox me = sender as TextBox;
            if (me == null)
            {
                return;
            }

            if (IsNumberOnly)
            {
                String OldTextBoxText = me.Text;
                String newText = new string(OldTextBoxText.Where(char.IsDigit).ToArray());
                if (OldTextBoxText != newText)
                {
                    // Moves the caret back by the number of removed characters; e.g. "12a3" with
                    // the caret at 3 after typing 'a' becomes "123" with the caret at 2.
                    int caretIndex = me.CaretIndex - (OldTextBoxText.Length - newText.Length);
                    // Assigning Text raises TextChanged again; that nested pass sees digits only
                    // and carries on, so this pass returns.
                    me.Text = newText;
                    // Clamps the caret to the new text, since removed characters before it can
                    // push the computed index below zero.
                    me.CaretIndex = Math.Max(0, Math.Min(caretIndex, newText.Length));
                    return;
                }
            }

            if (IsNumberOnly && !IsEmptyEnable && string.IsNullOrEmpty(me.Text)) // 빈값은 0으로 처리
            {
                // Assigning "0" re-enters TextChanged, which finds nothing to strip and stops at
                // the empty check's counterpart.
                me.Text = "0";
                me.CaretIndex = me.Text.Length;
                _lastText = me.Text;
                return;
            }

            if (System.Environment.OSVersion.Version.Major == 5) //WinXP일 경우 키보드 화살표 깨짐 현상 방지
            {
                return;
            }

            if (!IsNumberOnly)
            {
                return;
            }

            int count = string.IsNullOrEmpty(_lastText) ? 0 : _lastText.Where(c => c == ',').Count(); // 이전 텍스트
            int Totalcount = me.Text.Where(c => c == ',').Count(); // 현재 텍스트

            if (count < Totalcount && me.CaretIndex < me.Text.Length)
            {
                me.CaretIndex += Totalcount - count;
            }

            _lastText = me.Text;
        }

        /// <summary>
        /// Select all the text when TextBox receives focus via mouse click
        /// </summary>
        void NumericTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Deferred through the dispatcher so it runs after the current mouse handling;
            // selecting at once would be undone when the click places the caret.
            textBox?.Dispatcher.BeginInvoke(new Action(textBox.SelectAll));
        }

        /// <summary>
        /// Select all the text when TextBox receives keyboard focus
        /// </summary>
        void NumericTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            textBox?.Dispatcher.BeginInvoke(new Action(textBox.SelectAll));
        }

        /// <summary>
        /// 숫자만 textbox에 입력이 가능
        /// </summary>
        void NumericTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked whether or not IsNumberOnly is set.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }

            // IME-processed keys are blocked so that composed input cannot get around the digit
            // filter.
            if (IsNumberOnly && (e.Key == Key.ImeProcessed || e.ImeProcessedKey == Key.ImeProcessed))
            {
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Return)
            {
                // Commits the binding on Enter without waiting for its usual update trigger; with
                // no binding on Text, nothing happens.
                System.Windows.Data.BindingExpression exp = this.GetBindingExpression(TextBox.TextProperty);
                if (exp != null )
                {
                    exp.UpdateSource();
                }
            }
        }

        /// <summary>
        /// 숫자만 textbox에 입력이 가능
        /// </summary>

        void NumericTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Empty or whitespace input is rejected whether or not IsNumberOnly is set.
            if (string.IsNullOrWhiteSpace(e.Text))
            {
                e.Handled = true;
            }

            else if (IsNumberOnly)
            {
                // Only the first character is checked, so in multi-character input like "1a" the
                // 'a' gets through and TextChanged strips it.
                if (!char.IsDigit(e.Text, 0)) e.Handled = true;
            }
        }

        /// <summary>
        /// 숫자만 textbox에 붙여넣기 가능하도록
        /// </summary>
        private void NumericTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // A paste without Unicode text, or any paste when IsNumberOnly is false, goes ahead
            // unchanged.
            if (e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                var text = e.SourceDataObject.GetData(DataFormats.UnicodeText, true) as string ?? "";
                if (IsNumberOnly == true)
                {
                    // For example, "1,234 kg" becomes "1234".
                    text = new string(text.Where(char.IsDigit).ToArray());
                    if (text.Length == 0)
                    {
                        // A paste with no digits at all is cancelled rather than inserting
                        // nothing.
                        e.CancelCommand();
                    }
                    else
                    {
                        // Replaces the pasted data so that only the filtered digits are inserted.
                        var dataObject = new DataObject();
                        dataObject.SetData(DataFormats.UnicodeText, text);
                        e.DataObject = dataObject;
                        e.FormatToApply = DataFormats.UnicodeText;
                    }
                }
            }
        }
    }
}
