using System.Windows;
using System.Windows.Controls;

namespace QualaTix.Assist
{
  /// <summary>
  /// PasswordBox.Password is not a dependency property and cannot be bound; with Attach set,
  /// the Password attached property carries the typed password to the view model (two-way)
  /// and back into the box.
  /// </summary>
  public static class PasswordHelper
  {
    public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached(
        "Password", typeof(string), typeof(PasswordHelper),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordPropertyChanged));

    public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
        "Attach", typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false, OnAttachChanged));

    /// <summary>
    /// Per-box flag that is raised while PasswordBox_PasswordChanged copies the box's own text into
    /// Password, so OnPasswordPropertyChanged skips writing it back.
    /// </summary>
    private static readonly DependencyProperty IsUpdatingProperty = DependencyProperty.RegisterAttached(
        "IsUpdating", typeof(bool), typeof(PasswordHelper));

    public static string GetPassword(DependencyObject target)
    {
      return (string)target.GetValue(PasswordProperty);
    }

    public static void SetPassword(DependencyObject target, string value)
    {
      target.SetValue(PasswordProperty, value);
    }

    public static bool GetAttach(DependencyObject target)
    {
      return (bool)target.GetValue(AttachProperty);
    }

    public static void SetAttach(DependencyObject target, bool value)
    {
      target.SetValue(AttachProperty, value);
    }

    private static void OnAttachChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      if (sender is PasswordBox passwordBox)
      {
        // Removing first means that setting Attach to true twice leaves one subscription. Removing
        // a handler that was never added does nothing.
        passwordBox.PasswordChanged -= PasswordBox_PasswordChanged;
        if ((bool)e.NewValue)
          passwordBox.PasswordChanged += PasswordBox_PasswordChanged;
      }
    }

    private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // A change that came from the box itself is not written back, so the caret stays put.
      if (sender is PasswordBox passwordBox && !(bool)passwordBox.GetValue(IsUpdatingProperty))
        passwordBox.Password = (string)e.NewValue ?? string.Empty;
    }

    private static void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
      PasswordBox passwordBox = (PasswordBox)sender;
      // Raised before SetPassword and cleared after it, because SetPassword runs
      // OnPasswordPropertyChanged synchronously inside the call.
      passwordBox.SetValue(IsUpdatingProperty, true);
      SetPassword(passwordBox, passwordBox.Password);
      passwordBox.SetValue(IsUpdatingProperty, false);
    }
  }
}
