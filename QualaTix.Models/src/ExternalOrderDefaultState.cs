namespace QualaTix.Models
{
    /// <summary>
    /// 외부 오더 기본 상태
    /// </summary>
    public enum ExternalOrderDefaultState
    {
        #region Wait

        /// <summary>
        ///  0 : 대기
        /// </summary>
        Wait,

        #endregion Wait

        #region Receive

        /// <summary>
        ///  1 : 수신 후 콜리스트 숨김 처리
        /// </summary>
        Receive,

        #endregion Receive

        #region ShowReceiveMain

        // ReSharper disable InconsistentNaming
        /// <summary>
        ///  2 : 수신 후 콜리스트 보임 처리
        /// </summary>
        ShowReceiveMain,

        #endregion ShowReceiveMain

        // ReSharper restore InconsistentNaming
    }
}
