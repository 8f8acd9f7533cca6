using QualaTix.Models;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// 토스트 메시지 창에 메시지를 출력해 주게하는 델리게이터
    /// </summary>
    public delegate void RequestShowToastPopupHandler(object sender, ToastPopupType toastPopupType, string message);
}
