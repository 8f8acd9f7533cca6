namespace QualaTix.CustomControl
{
    /// <summary>
    /// 카테고리 이벤트 핸들러 델리겟입니다.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void CategoryEventHandler(object sender, CategoryEventArgs e);
}
