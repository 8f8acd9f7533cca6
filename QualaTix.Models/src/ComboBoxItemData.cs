/*
 * Generic name–value pair, for example as a combo box entry.
 */
namespace QualaTix.Models
{
    public class ComboBoxItemData<T>
    {
        public string Name { get; set; }
        public T Value { get; set; }
    }

}
