namespace QualaTix.Common
{
    /// <summary>
    /// 화면 공용 상수 (Views import it with using static; no member is read through it yet).
    /// </summary>
    public static class ConstantCode
    {
    }
}
