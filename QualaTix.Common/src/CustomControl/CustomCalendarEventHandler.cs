namespace QualaTix.CustomControl
{
    /// <summary>
    /// 수정 된 달력에 대한 이벤트 핸들러 델리겟입니다.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void CustomCalendarEventHandler(object sender, CustomCalendarEventArgs e);
}
