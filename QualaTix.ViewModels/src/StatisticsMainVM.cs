/*
 * Hosts the statistics screen and swaps between its child views. A command string passed to
 * ButtonAction is mapped to a child view-model type, and SelectedShowViewModel reuses the cached
 * instance of that exact type from ViewModels or creates and caches one. Only one cached child has
 * IsSelected set at a time. For sales and delivery, the shop's ManageQuickUseYn authority decides
 * whether the quick or the regular view model is shown. The first initialization opens sales
 * statistics, and later initializations keep the current selection.
 */
using System;
using System.Linq;

namespace QualaTix.ViewModels
{
    public class StatisticsMainVM : BaseViewModel
    {
        private bool _IsSalesStatistics = false;
        /// <summary>
        /// 매출 통계 선택 여부
        /// </summary>
        public bool IsSalesStatistics
        {
            get { return _IsSalesStatistics; }
            set
            {
                _IsSalesStatistics = value;
                OnPropertyChanged(nameof(IsSalesStatistics));
            }
        }

        private bool _IsDeliveryStatistics = false;
        /// <summary>
        /// 배달 통계 선택 여부
        /// </summary>
        public bool IsDeliveryStatistics
        {
            get { return _IsDeliveryStatistics; }
            set
            {
                _IsDeliveryStatistics = value;
                OnPropertyChanged(nameof(IsDeliveryStatistics));
            }
        }

        private bool _IsCashStatistics = false;
        /// <summary>
        /// 캐시 통계 선택 여부
        /// </summary>
        public bool IsCashStatistics
        {
            get { return _IsCashStatistics; }
            set
            {
                _IsCashStatistics = value;
                OnPropertyChanged(nameof(IsCashStatistics));
            }
        }

        private bool _IsUnpayHistory = false;
        /// <summary>
        /// 미수내역 조회 탭 활성
        /// </summary>
        public bool IsUnpayHistory
        {
            get { return _IsUnpayHistory; }
            set
            {
                _IsUnpayHistory = value;
                OnPropertyChanged(nameof(IsUnpayHistory));
            }
        }

        private bool _IssueVatHistory;
        /// <summary>
        /// 세금계산서 발행 내역 조회 탭 활성
        /// </summary>
        public bool IssueVatHistory
        {
            get { return _IssueVatHistory; }
            set
            {
                _IssueVatHistory = value;
                OnPropertyChanged("IssueVatHistory");
            }
        }

        private bool _IsCardDepositHistory;
        /// <summary>
        /// 카드 입금 내역 조회
        /// </summary>
        public bool IsCardDepositHistory
        {
            get { return _IsCardDepositHistory; }
            set
            {
                _IsCardDepositHistory = value;
                OnPropertyChanged(nameof(IsCardDepositHistory));
            }
        }

        /// <summary>
        /// Cache of child view models, with at most one per concrete type. The list only grows, so
        /// a child keeps its state when the user switches away and back.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<BaseViewModel> _ViewModels = new System.Collections.ObjectModel.ObservableCollection<BaseViewModel>();

        public System.Collections.ObjectModel.ObservableCollection<BaseViewModel> ViewModels { get { return _ViewModels; } }

        public StatisticsMainVM() : base() { }

        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            // An empty cache means this is the first initialization, so the sales view is opened
            // by default. Otherwise the previously chosen child is kept.
            if (ViewModels.Count == 0)
            {
                if (ShopInfo.Authorities.ManageQuickUseYn)
                {
                    SelectedShowViewModel(typeof(SalesStatisticsQuickVM));
                }
                else
                {
                    SelectedShowViewModel(typeof(SalesStatisticsVM));
                }
                
                // Only the sales flag is set here. The other tab flags keep whatever value they
                // already had.
                IsSalesStatistics = true;
            }
            else
            {
                // Re-asserts the existing selection rather than choosing a new one. If nothing is
                // selected, no child is shown.
                var selectedViewModel = ViewModels.FirstOrDefault(item => item.IsSelected);
                if (selectedViewModel != null)
                {
                    selectedViewModel.IsSelected = true;
                }
            }
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            // Unrecognised command strings fall through every branch and leave the current
            // selection unchanged.
            if (obj == "SalesStatistics")
            {
                // The authority is read on every click. If it changes at runtime, both the quick
                // and the regular instance can end up cached side by side, because they are
                // different types.
                if (ShopInfo.Authorities.ManageQuickUseYn)
                {
                    SelectedShowViewModel(typeof(SalesStatisticsQuickVM));
                }
                else
                {
                    SelectedShowViewModel(typeof(SalesStatisticsVM));
                }
            }
            else if (obj == "DeliveryStatistics")
            {
                if (ShopInfo.Authorities.ManageQuickUseYn)
                {
                    SelectedShowViewModel(typeof(DeliveryStatisticsQuickVM));
                }
                else
                {
                    SelectedShowViewModel(typeof(DeliveryStatisticsVM));
                }
            }
            else if (obj == "CashStatistics")
                SelectedShowViewModel(typeof(CashHistoryVM));
            else if (obj == "UnpayHistory")
                SelectedShowViewModel(typeof(UnpayHistoryVM));
            else if (obj == "IssueVatHistory")
                SelectedShowViewModel(typeof(IssueVatHistoryVM));
            else if (obj == "CardDepositHistory")
                SelectedShowViewModel(typeof(CardDepositHistoryVM));
        }

        /// <summary>
        /// Deselects every cached child first, so exactly one child is left selected when the
        /// method returns.
        /// </summary>
        private void SelectedShowViewModel(Type viewModelType, bool isInitializeData = false)
        {
            foreach (var item in ViewModels)
            {
                item.IsSelected = false;
            }

            // Matches on the exact runtime type, so an instance of a derived class does not count
            // as a cached instance of its base type.
            var viewModel = ViewModels.FirstOrDefault(item => item.GetType() == viewModelType);

            if (viewModel == null)
            {
                // Needs a public parameterless constructor and a BaseViewModel-derived type.
                // Otherwise Activator or the cast throws, and the exception is not caught here.
                viewModel = (BaseViewModel)Activator.CreateInstance(viewModelType);
                ViewModels.Add(viewModel);
            }

            viewModel.IsSelected = true;
        }
    }
}
