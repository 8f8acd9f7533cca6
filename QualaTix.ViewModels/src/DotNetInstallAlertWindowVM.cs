/*
 * View model for a .NET install alert that adds no state or actions to BaseViewModel.
 */
using QualaTix.Core;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.ViewModels
{
    public class DotNetInstallAlertWindowVM : BaseViewModel
    {
        public DotNetInstallAlertWindowVM()
        {
        }
    }
}
