namespace QualaTix.ViewModels
{
    /// <summary>
    /// 원격지원에 대한 뷰모델입니다.
    /// </summary>
    public class RemoteSupportVM : BaseViewModel
    {
        /// <summary>
        /// 생성자
        /// </summary>
        public RemoteSupportVM() : base()
        {

        }
    }
}
