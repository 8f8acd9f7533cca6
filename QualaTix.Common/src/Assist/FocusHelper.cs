using System.Windows;

namespace QualaTix.Assist
{
  /// <summary>
  /// Moves keyboard focus to the element when the bound flag becomes true (a view model cannot
  /// call Focus() itself).
  /// </summary>
  public static class FocusHelper
  {
    public static readonly DependencyProperty IsFocusedProperty = DependencyProperty.RegisterAttached(
        "IsFocused", typeof(bool), typeof(FocusHelper), new UIPropertyMetadata(false, OnIsFocusedChanged));

    public static bool GetIsFocused(DependencyObject target)
    {
      return (bool)target.GetValue(IsFocusedProperty);
    }

    public static void SetIsFocused(DependencyObject target, bool value)
    {
      target.SetValue(IsFocusedProperty, value);
    }

    private static void OnIsFocusedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // Only a change to true moves focus. Setting false does nothing, so the flag must go back to
      // false before a later true can focus again.
      if (sender is UIElement element && e.NewValue is bool isFocused && isFocused)
        element.Focus();
    }
  }
}
