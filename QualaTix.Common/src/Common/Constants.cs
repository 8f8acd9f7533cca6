namespace QualaTix.Common
{
    /// <summary>
    /// 공용 상수 (Core imports it with using static; no member is read through it yet).
    /// </summary>
    public static class Constants
    {
    }
}
