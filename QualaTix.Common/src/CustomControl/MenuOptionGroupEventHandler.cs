namespace QualaTix.CustomControl
{
    /// <summary>
    /// 메뉴 옵션 그룹에 대한 이벤트 핸들러 델리겟입니다.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void MenuOptionGroupEventHandler(object sender, MenuOptionGroupEventArgs e);
}
