/*
 * Empty view model whose behaviour all comes from BaseViewModel.
 */
using QualaTix.Common;
using QualaTix.Interwork;

namespace QualaTix.ViewModels
{
    public class NotEnoughCashWindowVM : BaseViewModel
    {
        public NotEnoughCashWindowVM()
        {

        }
    }
}
