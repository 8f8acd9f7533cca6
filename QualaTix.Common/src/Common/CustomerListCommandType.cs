namespace QualaTix.Common
{
  /// <summary>
  /// 고객 리스트에서 수행할 수 있는 명령 정보 리스트입니다.
  /// </summary>
  public enum CustomerListCommandType
  {
    /// <summary>
    /// 없음
    /// </summary>
    None,

    /// <summary>
    /// 고객명
    /// </summary>
    UserName,

    /// <summary>
    /// 주문일
    /// </summary>
    LastOrder,

    /// <summary>
    /// 고객 정보 편집
    /// </summary>
    Edit
  }
}
