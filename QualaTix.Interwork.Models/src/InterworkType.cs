namespace QualaTix.Interwork.Models
{
    /// <summary>
    /// 연동 시스템의 Type은 아래 내용을 참고.
    /// </summary>
    public enum InterworkType
    {
        /// <summary>
        /// Explicit values keep the type stable when stored or compared as an integer; None is the
        /// zero default.
        /// </summary>
        None = 0,
        KtCallManager = 1,
        CidEquipment = 2,
        VirtualPort = 3,
        HHD = 4,
        Eltima = 5,
        Baemin = 6
    }
}
