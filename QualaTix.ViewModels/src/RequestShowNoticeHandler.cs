using QualaTix.Models;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// 공지 windows에 공지 출력해주게 하는 델리게이터
    /// </summary>
    public delegate void RequestShowNoticeHandler(object sender, Notice notice);
}
