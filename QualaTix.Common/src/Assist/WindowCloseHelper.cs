using System.Windows;

namespace QualaTix.Assist
{
  /// <summary>
  /// Window를 종료할 때 Extenstion을 가진 Helper 클래스입니다.
  /// </summary>
  public static class WindowCloseHelper
  {
    /// <summary>
    /// Window를 종료할 때 Extenstion 의존 프로퍼티를 지정합니다.
    /// </summary>
    public static readonly DependencyProperty CloseProperty = DependencyProperty.RegisterAttached(
        "Close", typeof(bool), typeof(WindowCloseHelper), new UIPropertyMetadata(false, OnClose));

    /// <summary>
    /// 종료 Flag를 설정합니다.
    /// </summary>
    /// <param name="target">변경 될 타겟</param>
    /// <param name="value">변경 될 타겟의 값</param>
    public static void SetClose(DependencyObject target, bool value)
    {
      target.SetValue(CloseProperty, value);
    }

    /// <summary>
    /// Window를 종료합니다.
    /// </summary>
    /// <param name="sender">이벤트 발생 개체</param>
    /// <param name="e">이벤트 핸들러 매개 변수</param>
    private static void OnClose(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      Window window = null;

      // Only a change to true closes the window; setting false does nothing, and setting true
      // again needs a reset to false first, since an unchanged value raises no callback.
      if (e.NewValue is bool)
      {
        if ((bool)e.NewValue)
        {
          window = GetWindow(sender);

          if (window != null)
            window.Close();
        }
      }
    }

    /// <summary>
    /// 현재 Window 핸들을 가져옵니다.
    /// </summary>
    /// <param name="sender">이벤트 발생 개체</param>
    /// <returns>현재 Window 핸들</returns>
    private static Window GetWindow(DependencyObject sender)
    {
      // A Window closes itself; any other element closes the window that hosts it, and a detached
      // element with no window closes nothing.
      Window window = sender is Window ? sender as Window : null;
      return window ?? Window.GetWindow(sender);
    }
  }
}
