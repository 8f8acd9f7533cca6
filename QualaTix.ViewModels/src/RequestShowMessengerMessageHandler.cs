using QualaTix.Models;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// 메신저 공지 windows에 공지 출력해주게 하는 델리게이터
    /// </summary>
    public delegate void RequestShowMessengerMessageHandler(object sender, ChatItem notice);
}
