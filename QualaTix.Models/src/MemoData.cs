/*
 * Holds a memo's text, which ToString returns unchanged.
 */
namespace QualaTix.Models
{
    public class MemoData
    {
        public string Content { get; set; }
        public override string ToString()
        {
            return Content;
        }
    }
}
