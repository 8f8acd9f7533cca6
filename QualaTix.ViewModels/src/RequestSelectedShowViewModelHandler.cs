using System;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// 상위 viewModel에서 하위 viewModel에게 특정 항목을 선택시키기 위한 델리게이터
    /// curShowViewModelType, curShowViewModelParam
    /// </summary>
    public delegate void RequestSelectedShowViewModelHandler(object sender, Type viewModelType, object parameter = null);
}
