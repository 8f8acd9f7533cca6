using System.ComponentModel;

namespace QualaTix.Models
{
    using QualaTix.Models.Assist;
    /// <summary>
    /// The numeric order follows the wav list in the comments. Changing the order changes which
    /// stored setting maps to which sound.
    /// </summary>
    [TypeConverter(typeof(EnumToDescriptionConverter<AlarmSoundType>))]
    public enum AlarmSoundType
    {
        /// <summary>
        /// Celebration.wav
        /// 나레이션
        /// </summary>
        [Description("나레이션")]
        Default = 0,
        /// <summary>
        /// Doorbell_1.wav
        /// 낮은 초인종
        /// </summary>
        [Description("낮은 초인종")]
        LowDoorbell,
        /// <summary>
        /// Doorbell_2.wav
        /// 높은 초인종
        /// </summary>
        [Description("높은 초인종")]
        HighDoorbell,
        /// <summary>
        /// DurDut_1.wav
        /// 즐거운 날
        /// </summary>
        [Description("즐거운 날")]
        HappyDay,
        /// <summary>
        /// DurDut_2.wav
        /// 도리도리
        /// </summary>
        [Description("도리도리")]
        DoriDori,
        /// <summary>
        /// DurDut_3.wav
        /// 세박자
        /// </summary>
        [Description("세박자")]
        ThreeBeat,
        /// <summary>
        /// DurDut_4.wav
        /// 동그라미
        /// </summary>
        [Description("동그라미")]
        Circle,
        /// <summary>
        /// FX_Btn_Sys_04.wav
        /// 마림바
        /// </summary>
        [Description("마림바")]
        Marimba,
        /// <summary>
        /// FX_Btn_Sys_13.wav
        /// 피리소리
        /// </summary>
        [Description("피리소리")]
        Whistle,
        /// <summary>
        /// FX_Grp_Sys_42.wav
        /// 땡~!
        /// </summary>
        [Description("땡~!")]
        Bell,
        /// <summary>
        /// Newtrack_1.wav
        /// 뉴트랙
        /// </summary>
        [Description("뉴트랙")]
        Newtrack,
        /// <summary>
        /// Newtrack_2.wav
        /// 뉴트랙 발랄
        /// </summary>
        [Description("뉴트랙 발랄")]
        NewtrackLively,
        /// <summary>
        /// Newtrack_3.wav
        /// 뉴트랙 아이
        /// </summary>
        [Description("뉴트랙 아이")]
        NewtrackChild
    }
}
