/*
 * Adds nothing to BaseViewModel; all behaviour comes from the base class.
 */
namespace QualaTix.ViewModels
{
    public class UnpayCashWindowVM : BaseViewModel
    {
        public UnpayCashWindowVM()
        {
        }
    }
}
