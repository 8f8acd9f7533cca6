namespace QualaTix.ViewModels
{
    /// <summary>
    /// MainWindow 화면 갱신 요청 = UI Change..
    /// </summary>
    public delegate void RequestMainWindowVMHandler(object sender);
}
