using System.ComponentModel;
using QualaTix.Models.Assist;

namespace QualaTix.Models
{
    /// <summary>
    /// 연동 수신 상태
    /// </summary>
    [TypeConverter(typeof(EnumToDescriptionConverter<InterworkReceiveStatus>))]
    public enum InterworkReceiveStatus
    {
        /// <summary>
        ///  0 : 초기값?
        /// </summary>
        [Description("\u3164")]
        None,

        #region Processing

        /// <summary>
        ///  1 : 연동 수신 중 (처리 중 표시)
        /// </summary>
        [Description("연동수신")]
        Receiving,

        #endregion Processing

        #region NonTarget

        /// <summary>
        ///  2 : FW 수신 대상에서 제외
        /// </summary>
        [Description("대상아님")]
        NonTarget,

        #endregion NonTarget

        #region NetworkError

        /// <summary>
        ///  3 : 서버에서 명시한 수신 타임아웃 시간 초과로 수신 무시
        /// </summary>
        /// <remarks>
        /// FW 측 문제가 있거나 네트웍이 느려질 경우 서버에서 FW로 전달한 오더를 수신하지 못할 수 있으니
        /// FW 에서는 서버로 지정된 전달 제한 시간 이후 수신한 오더는 수신군에서 제외시킴
        /// </remarks>
        [Description("통신오류")]
        NetworkError,

        #endregion NetworkError

        /// <summary>
        ///  4 : 서버가 오더 등록을 거부함
        /// </summary>
        [Description("등록거부")]
        RejectRegister,

        /// <summary>
        ///  5 : 수신 데이터가 없거나 형식이 맞지 않음
        /// </summary>
        [Description("형식오류")]
        SyntaxError
    }
}
