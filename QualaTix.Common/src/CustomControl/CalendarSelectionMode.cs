namespace QualaTix.CustomControl
{
  /// <summary>
  /// 캘린더 선택 모드입니다.
  /// </summary>
  public enum CalendarSelectionMode
  {
    /// <summary>
    /// 월 별 선택 모드
    /// </summary>
    Month,

    /// <summary>
    /// 일 별 선택 모드
    /// </summary>
    Day
  }
}
