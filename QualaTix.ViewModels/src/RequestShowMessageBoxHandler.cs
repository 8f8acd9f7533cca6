namespace QualaTix.ViewModels
{
    /// <summary>
    /// MessageBox에 message를 띄워주게 하는 델리게이터
    /// </summary>
    public delegate void RequestShowMessageBoxHandler(object sender, string message, string caption);
}
