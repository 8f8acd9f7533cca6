/*
 * Lists the caller-ID terminal models offered for selection, each with Korean display text;
 * SelectTarget, zero, is the prompt entry rather than a device.
 */
using System.ComponentModel;

namespace QualaTix.Interwork.Models
{
    /// <summary>
    /// CID 단말기의 종류를 나타내는 값
    /// </summary>
    public enum CidEquipmentType
    {
        [Description("단말기 선택")]
        SelectTarget = 0,
        [Description("콜스타(1포트)")]
        CallStar1,
        [Description("콜스타(4포트)")]
        CallStar4,
        [Description("SeeID")]
        SeeID
    }
}
