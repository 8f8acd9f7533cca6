using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// General settings page: the order-entry and order-list options the other screens read from
    /// the settings. Each change is saved at once.
    /// </summary>
    public class MainSettingVM : BaseViewModel
    {
        /// <summary>
        /// 메뉴 사용 여부
        /// </summary>
        public bool IsUseMenu
        {
            get => Settings.Default.IsUseMenu;
            set { Settings.Default.IsUseMenu = value; Save(); }
        }

        /// <summary>
        /// 포장 버튼 사용 여부
        /// </summary>
        public bool IsUseTakeOut
        {
            get => Settings.Default.IsUseTakeOut;
            set { Settings.Default.IsUseTakeOut = value; Save(); }
        }

        /// <summary>
        /// 자체배달 버튼 사용 여부
        /// </summary>
        public bool IsUseSelfDelivery
        {
            get => Settings.Default.IsUseSelfDelivery;
            set { Settings.Default.IsUseSelfDelivery = value; Save(); }
        }

        /// <summary>
        /// 배차 후 조리 사용 여부
        /// </summary>
        public bool IsUseOrderCookAfterCall
        {
            get => Settings.Default.IsUseOrderCookAfterCall;
            set { Settings.Default.IsUseOrderCookAfterCall = value; Save(); }
        }

        /// <summary>
        /// 묶음 접수 시 한 번에 접수 여부
        /// </summary>
        public bool IsUseOneClickReceive
        {
            get => Settings.Default.IsUseOneClickReceive;
            set { Settings.Default.IsUseOneClickReceive = value; Save(); }
        }

        /// <summary>
        /// 신규 오더의 기본 결제수단
        /// </summary>
        public OrderFoodPaymentType DefaultOrderFoodPaymentType
        {
            get => QualaTix.Common.SearchEnum<OrderFoodPaymentType>.FindForString(Settings.Default.DefaultOrderFoodPaymentType);
            set { Settings.Default.DefaultOrderFoodPaymentType = value.ToString(); Save(); }
        }

        /// <summary>
        /// 오더리스트 표시 방식
        /// </summary>
        public OrderListShowType OrderListShowType
        {
            get => Settings.Default.OrderListShowType;
            set { Settings.Default.OrderListShowType = value; Save(); }
        }

        /// <summary>
        /// 알림음 음량 방식
        /// </summary>
        public SoundVolumeType SoundVolumeType
        {
            get => Settings.Default.SoundVolumeType;
            set { Settings.Default.SoundVolumeType = value; Save(); }
        }

        private void Save([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            Settings.Default.Save();
            OnPropertyChanged(propertyName);
        }
    }
}
