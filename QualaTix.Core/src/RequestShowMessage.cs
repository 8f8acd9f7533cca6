namespace QualaTix.Core
{
    /// <summary>
    /// Asks the screen to show a message box with the given text and caption.
    /// </summary>
    public delegate void RequestShowMessage(object sender, string message, string caption);
}
