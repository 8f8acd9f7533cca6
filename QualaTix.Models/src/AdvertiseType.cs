/*
 * Advertisement slot kinds; None is 0 and the default, the others take 1 to 5 in order.
 */
namespace QualaTix.Models
{
    using QualaTix.Models.Assist;

    public enum AdvertiseType
    {
        None,
        MainPopup,
        MainTop,
        ClosePopup,
        PopupBottom,
        PageBottom
    }
}
