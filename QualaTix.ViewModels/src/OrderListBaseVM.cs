/*
 * Backs an order list view. It keeps the full order collection in OrderInfoList and the displayed
 * subset in ShowOrderInfoList, along with the text, payment-type, route and state filters that
 * decide that subset. Subclasses can narrow a list with PaymentAndRouteFiltering and
 * StringFiltering. In this class, only clearing the filter text (directly or through the
 * FilteringReset button) rebuilds ShowOrderInfoList, and it does so from OrderInfoList with no
 * payment or route filtering. Row actions arrive through OrderReceiveListCommand as an
 * OrderListCommand and are routed by type: copying the row's visible columns to the clipboard,
 * re-receiving the order into BrideVexCore's receive list, opening the rider's messages or
 * printing a receipt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Models;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// Holds filter state plus the full and displayed order collections; each property setter
    /// raises its change notification unconditionally, even when the new value equals the old one.
    /// </summary>
    public class OrderListBaseVM : BaseViewModel
    {
        /// <summary>
        /// 오더리스트 표시 방식
        /// </summary>
        private OrderListShowType _OrderListShowType;
        /// <summary>
        /// 필터링 문자열
        /// </summary>
        protected string _FilteringText;
        /// <summary>
        /// 오더 리스트 표시 항목
        /// </summary>
        private string _OrderListColumnSetting;
        /// <summary>
        /// 픽업/픽업 지연 표시
        /// </summary>
        private string _PickupDelayTime;
        /// <summary>
        /// 주문 상태 필터
        /// </summary>
        private OrderStateFilter _OrderStateFilter;
        /// <summary>
        /// 주문 결제 필터
        /// </summary>
        private PaymentTypeFilter _PaymentTypeFilter;
        /// <summary>
        /// 주문 경로 필터
        /// </summary>
        private OrderRouteFilter _OrderRouteFilter;
        /// <summary>
        /// 주문 목록들
        /// </summary>
        private ObservableCollection<OrderInfo> _OrderInfoList;
        /// <summary>
        /// 보여지는 주문 목록들
        /// </summary>
        private ObservableCollection<OrderInfo> _ShowOrderInfoList;
        /// <summary>
        /// 주문 이력 리스트에서 수행할 동작
        /// </summary>
        private ICommand _OrderReceiveListCommand;

        /// <summary>
        /// 오더리스트 표시 방식
        /// </summary>
        public OrderListShowType OrderListShowType
        {
            get { return _OrderListShowType; }
            set
            {
                _OrderListShowType = value;

                OnPropertyChanged(nameof(OrderListShowType));
            }
        }
        /// <summary>
        /// 필터링 문자열
        /// </summary>
        public virtual string FilteringText
        {
            get { return this._FilteringText; }
            set
            {
                this._FilteringText = value;

                OnPropertyChanged(nameof(FilteringText));

                // Only a null or empty value rebuilds the shown list here, as an unfiltered copy
                // of OrderInfoList; non-empty text is stored and announced without refiltering, so
                // applying it is left to overrides or other callers of StringFiltering.
                if (string.IsNullOrEmpty(value))
                    ShowOrderInfoList = StringFiltering(OrderInfoList);
            }
        }
        /// <summary>
        /// 오더 리스트 표시 항목
        /// </summary>
        public string OrderListColumnSetting
        {
            get { return _OrderListColumnSetting; }
            set
            {
                _OrderListColumnSetting = value;

                OnPropertyChanged(nameof(OrderListColumnSetting));
            }
        }
        /// <summary>
        /// 주문 상태 필터
        /// </summary>
        public OrderStateFilter OrderStateFilter
        {
            get { return this._OrderStateFilter; }
            set
            {
                this._OrderStateFilter = value;

                OnPropertyChanged(nameof(OrderStateFilter));
            }
        }
        /// <summary>
        /// 주문 결제 필터
        /// </summary>
        public PaymentTypeFilter PaymentTypeFilter
        {
            get { return this._PaymentTypeFilter; }
            set
            {
                this._PaymentTypeFilter = value;

                OnPropertyChanged(nameof(PaymentTypeFilter));
            }
        }
        /// <summary>
        /// 주문 경로 필터
        /// </summary>
        public OrderRouteFilter OrderRouteFilter
        {
            get { return this._OrderRouteFilter; }
            set
            {
                this._OrderRouteFilter = value;

                OnPropertyChanged(nameof(OrderRouteFilter));
            }
        }
        /// <summary>
        /// 주문 목록들
        /// </summary>
        public ObservableCollection<OrderInfo> OrderInfoList
        {
            get { return _OrderInfoList; }
            set
            {
                _OrderInfoList = value;

                OnPropertyChanged(nameof(OrderInfoList));
            }
        }
        /// <summary>
        /// 보여지는 주문 목록들
        /// </summary>
        public ObservableCollection<OrderInfo> ShowOrderInfoList
        {
            get { return _ShowOrderInfoList; }
            set
            {
                _ShowOrderInfoList = value;

                OnPropertyChanged(nameof(ShowOrderInfoList));
            }
        }
        /// <summary>
        /// 주문 이력 리스트에서 수행할 동작
        /// </summary>
        public ICommand OrderReceiveListCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same RelayCommand
                // instance; the command parameter is expected to be an OrderListCommand.
                if (_OrderReceiveListCommand == null)
                    _OrderReceiveListCommand = new RelayCommand<OrderListCommand>(obj => OrderReceiveListCommandAction(obj));

                return _OrderReceiveListCommand;
            }
        }
        /// <summary>
        /// 픽업/픽업 지연 표시
        /// </summary>
        public string PickupDelayTime
        {
            get { return _PickupDelayTime; }
            set
            {
                _PickupDelayTime = value;

                OnPropertyChanged(nameof(PickupDelayTime));
            }
        }

        public OrderListBaseVM()
        {
            // The label follows the static OrderInfo.IsUseElapseTime flag: true shows the
            // elapsed-time label, false the remaining-time label. AcyncInitializeData repeats this
            // choice so a flag changed after construction is picked up.
            if (OrderInfo.IsUseElapseTime == true)
                PickupDelayTime = "경과 시간";
            else
                PickupDelayTime = "남은 시간";
        }

        public override void AcyncInitializeData()
        {
            // Base initialization runs first, then the display mode is loaded from the saved
            // application settings.
            base.AcyncInitializeData();

            // 오더리스트 표시 방식
            OrderListShowType = Settings.Default.OrderListShowType;

            if (OrderInfo.IsUseElapseTime == true)
            {
                PickupDelayTime = "경과 시간";
            }
            else
            {
                PickupDelayTime = "남은 시간";
            }

            // Re-raised without assigning new collections, so views bound to OrderInfoList and
            // ShowOrderInfoList re-read whatever instances are current at this point.
            OnPropertyChanged(nameof(OrderInfoList));
            OnPropertyChanged(nameof(ShowOrderInfoList));
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            // Assigning empty text goes through the FilteringText setter, which rebuilds
            // ShowOrderInfoList from the whole OrderInfoList.
            if (obj == "FilteringReset")
            {
                FilteringText = string.Empty;
            }
        }
        /// <summary>
        /// 오더 이력 리스트에서 수행할 커맨드 처리
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void OrderReceiveListCommandAction(OrderListCommand obj)
        {
            // Commands with no payload or no order are dropped before any logging or state change.
            if (obj == null) return;
            if (obj.Order == null) return;

            // For combo-box actions, a SelectedOrderState of 0 means nothing is chosen, so the
            // event is ignored; otherwise the choice is cleared to 0 before the action runs, and
            // it is cleared again at the end of this method.
            if (obj.IsComboBoxAction == true)
            {
                if (obj.Order.SelectedOrderState == 0) return;

                obj.Order.SelectedOrderState = 0;
            }

            Logger.Info("주문 이력 리스트에서 {0} 동작을 감지했습니다. [{1}]", obj.Type, obj.Order.OrderIdx);

            switch (obj.Type)
            {
                case OrderReceiveListCommandType.OrderListContentCopy:
                    StringBuilder headerText = new StringBuilder();
                    StringBuilder valueText = new StringBuilder();
                    // OrderListColumnSetting is read as comma-separated entries, each split on ':'
                    // into at least five parts; entries with fewer parts are skipped. Part 0 must
                    // be an OrderListColumn name, since Enum.Parse throws on an unknown one, and
                    // an entry whose part 3 is exactly "False" is left out. For example, an entry
                    // whose first part is OrderIdx and whose fourth part is True adds the OrderIdx
                    // column.
                    string[] columnSettings = OrderListColumnSetting.Split(',');

                    // Columns are copied in the order they appear in the setting string.
                    for (int i = 0; i < columnSettings.Length; i++)
                    {
                        string[] columnSetting = columnSettings[i].Split(':');

                        if (columnSetting.Length < 5) continue;
                        if (columnSetting[3] == "False") continue;

                        OrderListColumn column = (OrderListColumn)Enum.Parse(typeof(OrderListColumn), columnSetting[0]);

                        if (column == OrderListColumn.None) continue;

                        //퀵 관리를 사용하지 않으면 제외되는 항목
                        if (ShopInfo.Authorities.ManageQuickUseYn == false
                            && (column == OrderListColumn.ShopDepartureName
                                || column == OrderListColumn.ShowShopAddress
                                || column == OrderListColumn.ShopTelNo
                                || column == OrderListColumn.ShowDestinationAddress
                                || column == OrderListColumn.OrderDestinationName
                                || column == OrderListColumn.ShowAddress
                                || column == OrderListColumn.OrderMenuContent
                                || column == OrderListColumn.ExternalOrderIdx))
                            continue;

                        // Each kept column adds a header cell and a value cell, each followed by a
                        // tab, so the two rows stay aligned; a column with no case below still
                        // gets its header and an empty value cell.
                        headerText.Append(EnumHelper.Description(column));
                        headerText.Append("\t");

                        switch (column)
                        {
                            case OrderListColumn.OrderRegDatetime:
                                valueText.Append(obj.Order.OrderRegDatetime.ToString("yyyy-MM-dd HH:mm:ss"));
                                break;
                            case OrderListColumn.OrderState:
                                valueText.Append(EnumHelper.Description(obj.Order.OrderState));
                                break;
                            case OrderListColumn.ShopDepartureName:
                                valueText.Append(obj.Order.ShopDepartureName);
                                break;
                            case OrderListColumn.ShowShopAddress:
                                valueText.Append(obj.Order.ShowShopAddress);
                                break;
                            case OrderListColumn.ShopTelNo:
                                valueText.Append(obj.Order.ShopTelNo);
                                break;
                            case OrderListColumn.ShowDestinationAddress:
                            // Both address columns copy the same text: ShowAddress, a space, then
                            // the jibun address detail.
                            case OrderListColumn.ShowAddress:
                                valueText.Append(string.Format("{0} {1}", obj.Order.ShowAddress, obj.Order.OrderDestinationJibunAddressSub));
                                break;
                            case OrderListColumn.OrderDestinationName:
                                valueText.Append(obj.Order.OrderDestinationName);
                                break;
                            case OrderListColumn.OrderFoodPaymentType:
                                valueText.Append(EnumHelper.Description(obj.Order.OrderFoodPaymentType));
                                break;
                            case OrderListColumn.OrderFoodCost:
                                // Three-section custom format for positive, negative and zero:
                                // 12500 gives "12,500원", -3000 gives "-3,000원", and 0 gives "0원",
                                // which the ###,### pattern alone would print as nothing.
                                valueText.Append(obj.Order.OrderFoodCost.ToString("###,###원;-###,###원;0원"));
                                break;
                            case OrderListColumn.OrderDeliveryCharge:
                                valueText.Append(obj.Order.OrderDeliveryCharge.ToString("###,###원;-###,###원;0원"));
                                break;
                            case OrderListColumn.OrderVat:
                                valueText.Append(obj.Order.OrderVat.ToString("###,###원;-###,###원;0원"));
                                break;
                            case OrderListColumn.RiderName:
                                valueText.Append(obj.Order.RiderName);
                                break;
                            case OrderListColumn.RiderTelNo:
                                valueText.Append(obj.Order.RiderTelNo);
                                break;
                            case OrderListColumn.OrderDeliveryTime:
                                // Minutes are written as the bare number plus 분, so 15 becomes
                                // "15분"; distances below get "m" the same way.
                                valueText.Append(string.Format("{0}분", obj.Order.OrderDeliveryTime));
                                break;
                            case OrderListColumn.PickupDelayTime:
                                valueText.Append(string.Format("{0}분", obj.Order.PickupDelayTime));
                                break;
                            case OrderListColumn.OrderDestinationTelNo:
                                valueText.Append(obj.Order.OrderDestinationTelNo);
                                break;
                            case OrderListColumn.OrderDeliveryMemo:
                                valueText.Append(obj.Order.OrderDeliveryMemo);
                                break;
                            case OrderListColumn.OrderDestinationChangeDistance:
                                valueText.Append(string.Format("{0}m", obj.Order.OrderDestinationChangeDistance));
                                break;
                            case OrderListColumn.OrderMenuContent:
                                valueText.Append(obj.Order.OrderMenuContent);
                                break;
                            case OrderListColumn.OrderRoute:
                                valueText.Append(EnumHelper.Description(obj.Order.OrderRoute));
                                break;
                            case OrderListColumn.PaymentApproveNumber:
                                valueText.Append(obj.Order.PaymentApproveNumber);
                                break;
                            case OrderListColumn.CardPaymentCompanyType:
                                valueText.Append(obj.Order.CardPaymentCompanyType);
                                break;
                            case OrderListColumn.ChangedTime:
                                valueText.Append(obj.Order.ChangedTime.ToString("yyyy-MM-dd HH:mm:ss"));
                                break;
                            case OrderListColumn.OrderIdx:
                                valueText.Append(obj.Order.OrderIdx);
                                break;
                            case OrderListColumn.ExternalOrderIdx:
                                valueText.Append(obj.Order.ExternalOrderIdx);
                                break;
                            case OrderListColumn.ManageCostPerCost:
                                valueText.Append(obj.Order.ManageCostPerCost.ToString("###,###원;-###,###원;0원"));
                                break;
                            default:
                                break;
                        }

                        valueText.Append("\t");
                    }

                    // Both rows end with a trailing tab; the header row is closed with CRLF and
                    // the value row follows, giving two lines of tab-separated text.
                    headerText.Append("\r\n");
                    headerText.Append(valueText);

                    // The clipboard can throw if another process holds it, and that is not caught
                    // here.
                    SetClipboardText(headerText.ToString());

                    break;
                case OrderReceiveListCommandType.ReReceive:
                    try
                    {
                        //1. 선택된 항목의 목록 확인
                        foreach (var item in BrideVexCore.Instance.OrderReceiveList)
                        {
                            // Unchecks every order already in the shared receive list, so after
                            // the add below the re-received copy is the only checked entry.
                            item.IsChecked = false;
                        }

                        //2. 상세데이터를 가져온 뒤
                        OrderInfo orderInfo = BrideVexCore.Instance.GetOrderDetail(obj.Order);

                        //3. 재접수용으로 복사하고 배달 요금을 다시 가져옴
                        orderInfo = orderInfo.ReReceiveCopy();
                        // ReReceiveCopy builds a new order from the fetched detail, and the
                        // delivery charge is then requested again for that copy; any exception
                        // from these calls is reported by the catch blocks below.
                        orderInfo = BrideVexCore.Instance.GetDeliveryCharge(orderInfo);
                        orderInfo.IsChecked = true;

                        //4. RAS에서 다음 배달콜 요청 시간을 가져와 설정함.
                        if (obj.Order.OrderState != OrderState.Cancel)
                        {
                            // Cancelled orders keep the delivery time carried by the copy; any
                            // other state takes the smallest ShopPickupRequestTime in the traffic
                            // data. LINQ Min throws on an empty list, which lands in the general
                            // catch and shows the system error message.
                            orderInfo.OrderDeliveryTime = BrideVexCore.Instance.DeliveryCallTrafficData.ShopPickupRequestTimeItemList.Min(item => item.ShopPickupRequestTime);
                        }

                        //5. 주문 추가하기
                        BrideVexCore.Instance.OrderReceiveList.Add(new OrderInfo(orderInfo));

                        //6. 주문 이력뷰로 이동
                        RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveMainVM));
                    }
                    catch (RestApiException ex)
                    {
                        // REST failures show the exception's own message; any other exception is
                        // logged in full, and the user sees only the generic SystemErrorMessage
                        // resource.
                        Logger.Error("오더상세 조회 오류 : Code : {0}, Message : {1}", ex.Code, ex.Message);
                        RequestMainWindowVM.RequestShowMessageBox(this, ex.Message, "오더상세 조회 오류");
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("오더상세 조회 오류 : {0}", ex.ToString());
                        RequestMainWindowVM.RequestShowMessageBox(this, Resources.SystemErrorMessage, "오더상세 조회 오류");
                    }
                    break;
                case OrderReceiveListCommandType.Rider:
                    // With a rider id, the message view opens for that rider; without one, only a
                    // warning is logged and nothing is shown to the user.
                    if (string.IsNullOrEmpty(obj.Order.RiderIdx) == false)
                    {
                        RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(MessageMainVM), obj.Order.RiderIdx);
                    }
                    else
                    {
                        Logger.Warning("오더번호 : {0} 기사 정보 없음", obj.Order.OrderIdx);
                    }
                    break;
                case OrderReceiveListCommandType.PrintOrderReceipt:
                    // Printing passes the saved origin text and menu option from application
                    // settings.
                    BrideVexCore.Instance.PrintOrderReceipt(obj.Order, Settings.Default.OriginText, Settings.Default.IsUseMenu);
                    break;
                default:
                    break;
            }

            // Reached after every branch that finishes without an uncaught exception, including
            // the default branch and caught re-receive errors, so the row's selection is not left
            // on the last action.
            obj.Order.SelectedOrderState = 0;
        }
        /// <summary>
        /// The payment-type and route filters of the order lists, each ANDed onto the given orders.
        /// </summary>
        protected IEnumerable<OrderInfo> PaymentAndRouteFiltering(IEnumerable<OrderInfo> orderInfoList)
        {
            // Both Where calls are deferred: the lambdas read PaymentTypeFilter and
            // OrderRouteFilter when the result is enumerated, not when this method returns, so a
            // filter changed in between affects the output. Within each filter the flags are ORed
            // together.
            if(!PaymentTypeFilter.ShowAllFilter())
                orderInfoList = orderInfoList.Where(item =>
                {
                    if (PaymentTypeFilter.IsCard && item.OrderFoodPaymentType == OrderFoodPaymentType.Card)
                        return true;

                    if (PaymentTypeFilter.IsCash && item.OrderFoodPaymentType == OrderFoodPaymentType.Cash)
                        return true;

                    if (PaymentTypeFilter.IsAdvance && item.OrderFoodPaymentType == OrderFoodPaymentType.Advance)
                        return true;

                    if (PaymentTypeFilter.IsVariety && item.OrderFoodPaymentType == OrderFoodPaymentType.Variety)
                        return true;

                    // A payment type not covered by the four flags is dropped whenever this filter
                    // is active.
                    return false;
                });

            // For example, with IsCard and IsCash on and only IsBaemin on, a cash Baemin order
            // passes, while a card Yogiyo order or an Advance Baemin order is dropped.
            if (!OrderRouteFilter.ShowAllFilter())
                orderInfoList = orderInfoList.Where(item =>
                {
                    if (OrderRouteFilter.IsBaemin && item.OrderRoute == OrderRoute.Baemin)
                        return true;

                    if (OrderRouteFilter.IsYogiyo && item.OrderRoute == OrderRoute.Yogiyo)
                        return true;

                    // IsOther covers both the Shop and Admin routes; an order on any route not
                    // named here never passes once this filter is active.
                    if (OrderRouteFilter.IsOther && (item.OrderRoute == OrderRoute.Shop || item.OrderRoute == OrderRoute.Admin))
                        return true;

                    return false;
                });

            return orderInfoList;
        }

        /// <summary>
        /// 보여지는 주문 목록에서 주문 목록을 필터링하기
        /// </summary>
        /// <param name="orderReceiveList"></param>
        /// <returns></returns>
        protected ObservableCollection<OrderInfo> StringFiltering(ObservableCollection<OrderInfo> orderReceiveList)
        {
            // Empty text still returns a new collection, so the caller never holds the source list
            // instance itself.
            if (string.IsNullOrEmpty(FilteringText))
                return new ObservableCollection<OrderInfo>(orderReceiveList);

            // An order matches if any one field matches. Order number and delivery memo use plain
            // case-sensitive Contains on the raw text. The phone number and the four address
            // fields go through StringHelper.IsContainsStringOrChosung after every hyphen is
            // removed from the query, so "010-1234" is compared as "0101234" and an address query
            // of "12-3" as "123".
            return new ObservableCollection<OrderInfo>(orderReceiveList.Where(item =>
            {
                //주문번호 검색
                if (item.OrderIdx.Contains(FilteringText))
                    return true;

                //전화번호 검색
                if (StringHelper.IsContainsStringOrChosung(item.OrderDestinationTelNo, FilteringText.Replace("-", string.Empty)))
                    return true;

                //배달예정 도로명주소 검색
                if (StringHelper.IsContainsStringOrChosung(item.OrderDestinationRoadAddress, FilteringText.Replace("-", string.Empty)))
                    return true;

                //배달예정 도로명주소 상세 검색
                if (StringHelper.IsContainsStringOrChosung(item.OrderDestinationRoadAddressSub, FilteringText.Replace("-", string.Empty)))
                    return true;

                //배달예정 지번주소 검색
                if (StringHelper.IsContainsStringOrChosung(item.OrderDestinationJibunAddress, FilteringText.Replace("-", string.Empty)))
                    return true;

                //배달예정 지번주소 상세 검색
                if (StringHelper.IsContainsStringOrChosung(item.OrderDestinationJibunAddressSub, FilteringText.Replace("-", string.Empty)))
                    return true;

                //배달메모 검색
                if (item.OrderDeliveryMemo != null && item.OrderDeliveryMemo.Contains(FilteringText))
                    return true;

                return false;
            }));
        }
    }
}
