/*
 * Declares a callback that is told only whether the drop-down is open.
 */
namespace QualaTix.CustomControl
{
    public delegate void OrderActionDropDownEventHandler(bool isDropDownOpen);
}
