namespace QualaTix.CustomControl
{
    /// <summary>
    /// 오더 정보 이벤트 핸들러 델리겟입니다.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void OrderInfoEventHandler(object sender, OrderInfoEventArgs e);
}
