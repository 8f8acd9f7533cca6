/*
 * Kinds of notice change: None (0), then Insert, Update and Delete.
 */
namespace QualaTix.Models
{
    public enum NoticeActionType
    {
        None,
        Insert,
        Update,
        Delete,
    }
}
