using QualaTix.Models;

namespace QualaTix.Core
{
    /// <summary>
    /// Asks the screen to show the receive status of an interwork (external) order.
    /// </summary>
    public delegate void RequestShowInterworkReceiveStatus(object sender, InterworkReceiveStatus status);
}
