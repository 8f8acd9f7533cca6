using System;

namespace QualaTix.Assist
{
  /// <summary>
  /// 창 표시 요청에 대한 이벤트 핸들러 델리겟입니다.
  /// </summary>
  /// <param name="windowViewModelType">표시할 창의 뷰모델 형식</param>
  /// <param name="ownerWindowViewModelType">소유 창의 뷰모델 형식</param>
  /// <param name="isDialog">대화 상자 여부</param>
  public delegate void ShowWindowEventHandler(Type windowViewModelType, Type ownerWindowViewModelType, bool isDialog);

  /// <summary>
  /// 매개 변수를 가진 창 표시 요청에 대한 이벤트 핸들러 델리겟입니다.
  /// </summary>
  /// <param name="windowViewModelType">표시할 창의 뷰모델 형식</param>
  /// <param name="parameter">매개 변수</param>
  public delegate void ShowWindowWithParameterEventHandler(Type windowViewModelType, object parameter);

  /// <summary>
  /// 창에 대한 관리자를 정의하는 클래스 입니다.
  /// </summary>
  public class WindowManager
  {
    #region Deletegates

    /// <summary>
    /// Static events hold their handlers for the life of the process, so subscribers stay alive
    /// until they unsubscribe.
    /// </summary>
    public static event ShowWindowEventHandler OnShowWindowEvent;

    public static event ShowWindowWithParameterEventHandler OnShowWindowWithParameterEvent;

    #endregion Deletegates

    #region Functions

    public static void RequestShowWindow(Type windowViewModelType, Type ownerWindowViewModelType = null, bool isDialog = false)
    {
      // With no subscriber the request is dropped silently, so no window opens.
      if (OnShowWindowEvent != null)
        OnShowWindowEvent(windowViewModelType, ownerWindowViewModelType, isDialog);
    }

    /// <summary>
    /// Carries a parameter for the new window but has no owner or dialog choice.
    /// </summary>
    public static void RequestShowWindowWithParameter(Type windowViewModelType, object parameter)
    {
      if (OnShowWindowWithParameterEvent != null)
        OnShowWindowWithParameterEvent(windowViewModelType, parameter);
    }

    #endregion Functions
  }
}
