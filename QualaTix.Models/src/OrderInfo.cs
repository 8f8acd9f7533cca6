/*
 * Holds one delivery order, mapped to and from JSON by Newtonsoft.Json, and derives from its raw
 * fields what an order screen shows: elapsed or remaining minutes, countdown strings, trimmed
 * addresses, menu summaries, payment and support-fund text, per-state timestamps and the actions
 * allowed in each state. Two static settings shared by every instance,
 * DefaultDestinationAddressType and IsUseElapseTime, decide how addresses are put together and
 * whether times count up from a start or down to a deadline. Several derived properties read
 * DateTime.Now and never announce their own changes, so bound views see new values only when
 * MemberPropertyChanged is called. A reflection-based copy constructor duplicates an order, and
 * ReReceiveCopy builds a fresh order that reuses only the destination, cost and menu data.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace QualaTix.Models
{
    /// <summary>
    /// Only the properties with an explicit backing field (OrderMenu, DelayTime, IsChecked, No,
    /// SelectedOrderState) raise change notifications from their setters; auto-properties and
    /// computed values change silently unless MemberPropertyChanged announces them.
    /// </summary>
    public class OrderInfo : NotifyPropertyChanged
    {
        /// <summary>
        /// Static, so one value governs every order at once: GetShowAddress switches on it to
        /// choose whether the road form, the jibun form or both, and in which order, are shown. A
        /// value matched by no case falls to the RoadJibun branch through the default label.
        /// </summary>
        public static DestinationAddressType DefaultDestinationAddressType { get; set; }
        /// <summary>
        /// Static switch read by ElapsedTime and ElapsedTimeString: true makes them count minutes
        /// up from a state-specific start time, false makes several states count down to a deadline
        /// instead. Changing it affects all instances at once.
        /// </summary>
        public static bool IsUseElapseTime { get; set; }
        //기존 구조를 최대한 유지하기 위해 Ccs에서 사용되는 변수는 Ccs명령어와 동일하게 사용.

        [JsonProperty("order_idx")]
        public string OrderIdx { get; set; }
        [JsonProperty("order_route")]
        public OrderRoute OrderRoute { get; set; }
        [JsonProperty("external_order_idx")]
        public string ExternalOrderIdx { get; set; }
        [JsonProperty("order_work_type")]
        public OrderWorkType OrderWorkType { get; set; }
        [JsonProperty("order_state")]
        public OrderState OrderState { get; set; }
        [JsonProperty("order_destination_name")]
        public string OrderDestinationName { get; set; }
        [JsonProperty("order_destination_road_address")]
        public string OrderDestinationRoadAddress { get; set; }
        [JsonProperty("order_destination_road_address_sub")]
        public string OrderDestinationRoadAddressSub { get; set; }
        [JsonProperty("order_destination_jibun_address")]
        public string OrderDestinationJibunAddress { get; set; }
        [JsonProperty("order_destination_jibun_address_sub")]
        public string OrderDestinationJibunAddressSub { get; set; }
        [JsonProperty("order_destination_tel_no")]
        public string OrderDestinationTelNo { get; set; }
        /// <summary>
        /// Shown through OrderDestinationChangeDistanceKm, which divides it by 1000.
        /// </summary>
        [JsonProperty("order_destination_change_distance")]
        public int OrderDestinationChangeDistance { get; set; }
        /// <summary>
        /// OrderDeliveryCharge, OrderShopSupportFund and OrderVat are summed by
        /// TotalDeliveryCharge; DeliveryCharge leaves out the VAT.
        /// </summary>
        [JsonProperty("order_delivery_charge")]
        public int OrderDeliveryCharge { get; set; }
        [JsonProperty("order_charge_adjust")]
        public int OrderChargeAdjust { get; set; }
        [JsonProperty("order_vat")]
        public int OrderVat { get; set; }
        [JsonProperty("order_food_cost")]
        public int OrderFoodCost { get; set; }
        [JsonProperty("origin_order_food_cost")]
        public int OriginOrderFoodCost { get; set; }
        [JsonProperty("paid_up_order_food_cost")]
        public int PaidUpOrderFoodCost { get; set; }
        [JsonProperty("unpaid_order_food_cost")]
        public int UnpaidOrderFoodCost { get; set; }
        [JsonProperty("order_food_payment_type")]
        public OrderFoodPaymentType OrderFoodPaymentType { get; set; }
        [JsonProperty("order_manage_complete_cook_use_yn")]
        public bool OrderManageCompleteCookUseYn { get; set; }
        /// <summary>
        /// A DateTime left at its default (year 1) means the event has not happened;
        /// IsOrderManageCompleteCooK and the other year checks in this class rely on that
        /// convention rather than on a nullable type.
        /// </summary>
        [JsonProperty("order_manage_complete_cook_datetime")]
        public DateTime OrderManageCompleteCookDatetime { get; set; }
        [JsonProperty("order_delivery_memo")]
        public string OrderDeliveryMemo { get; set; }
        /// <summary>
        /// Minutes allowed for the order; the deadline properties add it to the receive or
        /// registration time, and TotalDeliveryTime adds DelayTime to it.
        /// </summary>
        [JsonProperty("order_delivery_time")]
        public int OrderDeliveryTime { get; set; }
        /// <summary>
        /// Minutes counted from OrderCallDatetime by RiderPickupDelayTime, in the same way
        /// OrderDeliveryTime is counted from the receive time.
        /// </summary>
        [JsonProperty("order_rider_pickup_estimate_time")]
        public int OrderRiderPickupEstimateTime { get; set; }
        /// <summary>
        /// Separate from the notifying DelayTime property, which maps to the delay_time key and is
        /// the value TotalDeliveryTime adds.
        /// </summary>
        [JsonProperty("order_delay_time")]
        public int OrderDelayTime { get; set; }
        [JsonProperty("order_cook_after_call_use_yn")]
        public bool OrderCookAfterCallUseYn { get; set; }
        [JsonProperty("rider_idx")]
        public string RiderIdx { get; set; }
        [JsonProperty("rider_name")]
        public string RiderName { get; set; }
        [JsonProperty("rider_tel_no")]
        public string RiderTelNo { get; set; }
        /// <summary>
        /// Registration time: the start for Wait, Hold and Takeout timings, and the fallback
        /// wherever OrderReceiveDatetime or OrderSelfDatetime is still at its default.
        /// </summary>
        [JsonProperty("order_reg_datetime")]
        public DateTime OrderRegDatetime { get; set; }
        [JsonProperty("order_wait_datetime")]
        public DateTime OrderWaitDatetime { get; set; }
        /// <summary>
        /// Year 1 here means the order has not been received; RemainingRequestTime and the Complete
        /// branches of ElapsedTime and ElapsedTimeString test for that and fall back to another
        /// timestamp.
        /// </summary>
        [JsonProperty("order_receive_datetime")]
        public DateTime OrderReceiveDatetime { get; set; }
        [JsonProperty("order_fake_call_datetime")]
        public DateTime OrderFakeCallDatetime { get; set; }
        [JsonProperty("order_fake_call_reserve_datetime")]
        public DateTime OrderFakeCallReserveDatetime { get; set; }
        [JsonProperty("order_fake_call_rider_datetime")]
        public DateTime OrderFakeCallRiderDatetime { get; set; }
        [JsonProperty("order_call_datetime")]
        public DateTime OrderCallDatetime { get; set; }
        [JsonProperty("order_pickup_datetime")]
        public DateTime OrderPickupDatetime { get; set; }
        [JsonProperty("order_complete_datetime")]
        public DateTime OrderCompleteDatetime { get; set; }
        [JsonProperty("order_cancel_datetime")]
        public DateTime OrderCancelDatetime { get; set; }
        /// <summary>
        /// Target time for reserved orders; the ReserveRest properties and the Reserve branches
        /// subtract DateTime.Now from it, so their results turn negative once it has passed.
        /// </summary>
        [JsonProperty("order_reserve_datetime")]
        public DateTime OrderReserveDatetime { get; set; }
        /// <summary>
        /// Start of self handling; the Self states measure from it, and the completion branches
        /// fall back to OrderRegDatetime while it is unset.
        /// </summary>
        [JsonProperty("order_self_datetime")]
        public DateTime OrderSelfDatetime { get; set; }
        [JsonProperty("order_delivery_extra_charge")]
        public int OrderDeliveryExtraCharge { get; set; }
        [JsonProperty("order_assign_call_yn")]
        public bool OrderAssignCallYn { get; set; }
        [JsonProperty("manage_cost_per_cost")]
        public int ManageCostPerCost { get; set; }

        /// <summary>
        /// Backing field for the menu list; the constructor fills it with an empty collection, but
        /// deserialization or the setter can replace it, and OrderMenuContent and
        /// OrderMenuAllContent expect it to be non-null.
        /// </summary>
        private ObservableCollection<MenuInfo> _OrderMenu;
        [JsonProperty("ordered_menu")]
        public ObservableCollection<MenuInfo> OrderMenu
        {
            get { return _OrderMenu; }
            // Notifies only when the whole collection is replaced; adding or removing items raises
            // the collection's own events, not a change of OrderMenu, so summaries such as
            // OrderMenuContent are not re-announced by this setter.
            set { _OrderMenu = value; OnPropertyChanged(nameof(OrderMenu)); }
        }
        [JsonProperty("is_external_order_info")]
        public bool IsExternalOrderInfo { get; set; }
        [JsonProperty("payment_last_seq")]
        public string PaymentLastSeq { get; set; }
        [JsonProperty("payment_type")]
        public string PaymentType { get; set; }
        [JsonProperty("payment_cost")]
        public int PaymentCost { get; set; }
        [JsonProperty("card_payment_company_type")]
        public string CardPaymentCompanyType { get; set; }
        [JsonProperty("card_payment_tid")]
        public string CardPaymentTid { get; set; }
        [JsonProperty("card_code")]
        public string CardCode { get; set; }
        [JsonProperty("card_name")]
        public string CardName { get; set; }
        [JsonProperty("card_number")]
        public string CardNumber { get; set; }
        [JsonProperty("payment_approve_number")]
        public string PaymentApproveNumber { get; set; }
        [JsonProperty("payment_approve_datetime")]
        public DateTime PaymentApproveDatetime { get; set; }
        [JsonProperty("order_cancel_reason")]
        public string OrderCancelReason { get; set; }
        [JsonProperty("shop_departure_name")]
        public string ShopDepartureName { get; set; }
        [JsonProperty("shop_tel_no")]
        public string ShopTelNo { get; set; }
        [JsonProperty("shop_address")]
        public string ShopAddress { get; set; }
        [JsonProperty("shop_address_sub")]
        public string ShopAddressSub { get; set; }
        /// <summary>
        /// Coordinates are doubles; IsFilledRequiredData checks only the destination pair,
        /// rejecting negative values but accepting zero.
        /// </summary>
        [JsonProperty("shop_address_lng")]
        public double ShopAddressLng { get; set; }
        [JsonProperty("shop_address_lat")]
        public double ShopAddressLat { get; set; }
        [JsonProperty("shop_address_code")]
        public string ShopAddressCode { get; set; }
        [JsonProperty("shop_address_type")]
        public string ShopAddressType { get; set; }
        [JsonProperty("order_destination_lat")]
        public double OrderDestinationLat { get; set; }
        [JsonProperty("order_destination_lng")]
        public double OrderDestinationLng { get; set; }
        [JsonProperty("order_shop_support_fund")]
        public int OrderShopSupportFund { get; set; }
        [JsonProperty("order_company_support_fund")]
        public int OrderCompanySupportFund { get; set; }
        /// <summary>
        /// GroupName drives GroupColor; the other group fields are carried through by this class
        /// without being read.
        /// </summary>
        [JsonProperty("order_group_idx")]
        public string OrderGroupIdx { get; set; }
        [JsonProperty("grouping_auto_yn")]
        public bool GroupingAutoYn { get; set; }
        [JsonProperty("group_name")]
        public string GroupName { get; set; }
        [JsonProperty("group_main_order_idx")]
        public string GroupMainOrderIdx { get; set; }

        /// <summary>
        /// Fixed palette shared by all orders; GroupColor picks an entry by the first character of
        /// GroupName, so names starting with the same character get the same color. Adding or
        /// removing entries changes the modulus and reshuffles the colors of every group.
        /// </summary>
        static List<string> _groupOrderColorList = new List<string>()
        {
             "#FFB300"   //노란색
            ,"#FF6610"    //주황색
            ,"#00B96B"    //초록색
            ,"#8A5FF2"    //보라색
            ,"#2AC1BC"    //청록색
        };
        [JsonIgnore]
        public string GroupColor
        {
            get
            {
                // The lifted comparison 0 < GroupName?.Length is false for both a null and an
                // empty name. The char code modulo the list size picks the color: 'A' is 65, 65 %
                // 5 = 0, giving "#FFB300"; '가' is 44032, 44032 % 5 = 2, giving "#00B96B".
                if (0 < GroupName?.Length)
                    return _groupOrderColorList[GroupName[0] % _groupOrderColorList.Count];
                else
                    return string.Empty;
            }
        }
        /// <summary>
        /// These four history members carry no JsonProperty attribute, so Newtonsoft.Json maps them
        /// under their C# member names; PenaltyPaymentInfo joins the merged history only when its
        /// PenaltyDatetime is set.
        /// </summary>
        public OrderHistoryAndPaymentHistory PenaltyPaymentInfo { get; set; }
        public ObservableCollection<string> ChargeItemList { get; set; }
        public ObservableCollection<OrderHistoryAndPaymentHistory> OrderHistoryDetailList { get; set; }
        public ObservableCollection<OrderHistoryAndPaymentHistory> PaymentHistoryList { get; set; }

        /// <summary>
        /// Rebuilt on every read and returned as a new collection, so items added to the result are
        /// not kept, while changes made to the items themselves are shared with the source lists.
        /// </summary>
        public ObservableCollection<OrderHistoryAndPaymentHistory> OrderHistoryList
        {
            get
            {
                // Starts from a copy of OrderHistoryDetailList or, when that is null, from an
                // empty list pre-sized for the payment entries about to be appended.
                var tmpList = OrderHistoryDetailList == null ? new List<OrderHistoryAndPaymentHistory>(0 + (PaymentHistoryList == null ? 0 : PaymentHistoryList.Count)) : OrderHistoryDetailList.ToList();

                if (PaymentHistoryList != null)
                {
                    // Tags each payment entry in place, so merely reading this property also sets
                    // the OrderHistoryType of the objects held in PaymentHistoryList.
                    PaymentHistoryList.ToList().ForEach(item => { item.OrderHistoryType = OrderHistoryType.PaymentHistory; });
                    tmpList.AddRange(PaymentHistoryList);
                }

                // A PenaltyDatetime still at year 1 means no penalty was recorded, so the entry is
                // left out of the history.
                if (PenaltyPaymentInfo != null && 1 < PenaltyPaymentInfo.PenaltyDatetime.Year)
                {
                    PenaltyPaymentInfo.OrderHistoryType = OrderHistoryType.Penalty;
                    tmpList.Add(PenaltyPaymentInfo);
                }

                // Sorted newest first by HistoryDate; LINQ ordering is stable, so entries with
                // equal dates keep their merge order of details, then payments, then the penalty.
                tmpList = tmpList.OrderByDescending(item => item.HistoryDate).ToList();

                int count = tmpList.Count;

                foreach (var item in tmpList)
                {
                    // Numbers run down from the count, so the newest entry gets the highest number
                    // and the oldest gets 1: with three entries they read 3, 2, 1 in list order.
                    // Because No is written on the shared item objects, every read renumbers them.
                    item.No = count--;
                }

                return new ObservableCollection<OrderHistoryAndPaymentHistory>(tmpList);
            }
        }

        /// <summary>
        /// The copy constructor carries these original_ values over, while ReReceiveCopy leaves
        /// them unset.
        /// </summary>
        [JsonProperty("original_destination_address_type")]
        public string OriginalDestinationAddressType { get; set; }
        [JsonProperty("original_destination_address_code")]
        public string OriginalDestinationAddressCode { get; set; }
        [JsonProperty("original_destination_jibun_address")]
        public string OriginalDestinationJibunAddress { get; set; }
        [JsonProperty("original_destination_road_address")]
        public string OriginalDestinationRoadAddress { get; set; }
        [JsonProperty("original_destination_lat")]
        public double OriginalDestinationLat { get; set; }
        [JsonProperty("original_destination_lng")]
        public double OriginalDestinationLng { get; set; }
        [JsonProperty("order_destination_address_code")]
        public string OrderDestinationAddressCode { get; set; }
        [JsonProperty("order_destination_address_type")]
        public string OrderDestinationAddressType { get; set; }
        [JsonProperty("order_access_path")]
        public CommonCode OrderAccessPath { get; set; }
        [JsonProperty("order_link_method")]
        public OrderLinkMethod OrderLinkMethod { get; set; }


        /// <summary>
        /// The attribute sits on the private field, so Newtonsoft.Json reads delay_time straight
        /// into _DelayTime, bypassing the setter and its change notification; the public DelayTime
        /// property, having no attribute, is also mapped under its own name.
        /// </summary>
        [JsonProperty("delay_time")]
        int _DelayTime;
        public int DelayTime
        {
            get { return _DelayTime; }
            // TotalDeliveryTime reads this value, but a change here is announced only under the
            // name DelayTime.
            set { _DelayTime = value; OnPropertyChanged(nameof(DelayTime)); }
        }

        [JsonProperty("order_destination_distance")]
        public int OrderDestinationDistance { get; set; }
        [JsonProperty("last_modifier")]
        public string LastModifier { get; set; }
        [JsonProperty("last_modifier_name")]
        public string LastModifierName { get; set; }

        /// <summary>
        /// Selection state for the UI, kept out of JSON and raised through OnPropertyChanged.
        /// </summary>
        bool _IsChecked;
        [JsonIgnore]
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; OnPropertyChanged(nameof(IsChecked)); }
        }

        [JsonIgnore]
        public bool IsOrderManageCompleteCooK
        {
            get
            {
                // True once OrderManageCompleteCookDatetime holds any real date, since an unset
                // DateTime has year 1.
                return 1 < OrderManageCompleteCookDatetime.Year;
            }

        }

        [JsonIgnore]
        public bool IsFilledRequiredData
        {
            get
            {
                // Every check runs and a failure only clears the flag, so the result is true just
                // when all five text fields are non-empty and both coordinates are zero or
                // positive. OrderDestinationRoadAddress is not among the checks, so a destination
                // with only jibun data passes.
                var bResult = true;
                if (string.IsNullOrEmpty(this.OrderDestinationAddressType)) { bResult = false; }
                if (string.IsNullOrEmpty(this.OrderDestinationAddressCode)) { bResult = false; }
                if (string.IsNullOrEmpty(this.OrderDestinationJibunAddress)) { bResult = false; }
                if (string.IsNullOrEmpty(this.OrderDestinationJibunAddressSub)) { bResult = false; }
                if (string.IsNullOrEmpty(this.OrderDestinationTelNo)) { bResult = false; }
                if (this.OrderDestinationLat < 0) { bResult = false; }
                if (this.OrderDestinationLng < 0) { bResult = false; }
                return bResult;
            }
        }

        [JsonProperty("is_cid_order")]
        public bool IsCidOrder { get; set; }
        /// <summary>
        /// Set to true by ReReceiveCopy; excluded from JSON, so it does not travel with the order.
        /// </summary>
        [JsonIgnore]
        public bool IsReReceiveOrder { get; set; }

        int _No;
        [JsonIgnore]
        public int No
        {
            get { return _No; }
            // Notifying row number for this order, distinct from the No that OrderHistoryList
            // writes on history items.
            set { _No = value; OnPropertyChanged(nameof(No)); }
        }

        /// <summary>
        /// 처리결과시간(최초접수 후 경과) 접수~완료까지 총 처리시간
        /// </summary>
        [JsonIgnore]
        public int CallElapsedTime
        {
            get
            {
                // Minutes since OrderReceiveDatetime, truncated toward zero by the int cast.
                // Within OrderDeliveryTime it returns elapsed plus one, so the first minute
                // already reads 1; past the limit it returns the overrun as a negative number.
                // With OrderDeliveryTime 30: received 10.5 minutes ago gives 10 + 1 = 11; received
                // 45 minutes ago gives -(45 - 30) = -15.
                int iElapsedTime;
                var elapsedTime = DateTime.Now - OrderReceiveDatetime;
                iElapsedTime = (int)(elapsedTime.TotalMinutes);
                if (iElapsedTime <= OrderDeliveryTime)
                    return iElapsedTime + 1;
                else
                    return -1 * (iElapsedTime - OrderDeliveryTime); // 초과
            }
        }

        [JsonIgnore]
        public int PickupDelayTime
        {
            get
            {
                int iElapsedTime = 0;
                TimeSpan? elapsedTime;
                DateTime orderReceiveDatatime = OrderReceiveDatetime;

                // Remaining minutes until OrderReceiveDatetime plus OrderDeliveryTime, truncated
                // toward zero. Any remainder up to OrderDeliveryTime, including negative values
                // after the deadline, is returned unchanged; only a remainder larger than
                // OrderDeliveryTime, which happens when the receive time lies in the future,
                // becomes -(remaining - OrderDeliveryTime). With OrderDeliveryTime 30: received 12
                // minutes ago gives 18; a deadline passed 5 minutes 20 seconds ago gives -5.
                elapsedTime = orderReceiveDatatime.AddMinutes(OrderDeliveryTime) - DateTime.Now;
                iElapsedTime = (int)(elapsedTime.Value.TotalMinutes);

                if (iElapsedTime <= OrderDeliveryTime)
                    return iElapsedTime; // +1 로 이용중이던 타지점의 자동취소 방식을 우선은 따름.
                else
                    return -1 * (iElapsedTime - OrderDeliveryTime); // 초과
            }
        }

        [JsonIgnore]
        public int RiderPickupDelayTime
        {
            get
            {
                int iElapsedTime = 0;
                TimeSpan? elapsedTime;
                DateTime orderCallDatetime = OrderCallDatetime;

                // Same rule as PickupDelayTime, but the deadline is OrderCallDatetime plus
                // OrderRiderPickupEstimateTime: with an estimate of 15 minutes and a call placed 4
                // minutes ago the result is 11.
                elapsedTime = orderCallDatetime.AddMinutes(OrderRiderPickupEstimateTime) - DateTime.Now;
                iElapsedTime = (int)(elapsedTime.Value.TotalMinutes);

                if (iElapsedTime <= OrderRiderPickupEstimateTime)
                    return iElapsedTime; // +1 로 이용중이던 타지점의 자동취소 방식을 우선은 따름.
                else
                    return -1 * (iElapsedTime - OrderRiderPickupEstimateTime); // 초과
            }
        }

        [JsonIgnore]
        public int RemainingRequestTime
        {
            get
            {
                int iElapsedTime = 0;
                TimeSpan? elapsedTime;

                DateTime orderReceiveDatatime = OrderReceiveDatetime;
                // An unset receive time (year 1) falls back to OrderRegDatetime, so orders still
                // waiting are measured from registration; after that the arithmetic matches
                // PickupDelayTime.
                if (orderReceiveDatatime.Year == 1)
                {
                    orderReceiveDatatime = OrderRegDatetime;
                }

                elapsedTime = orderReceiveDatatime.AddMinutes(OrderDeliveryTime) - DateTime.Now;
                iElapsedTime = (int)(elapsedTime.Value.TotalMinutes);

                if (iElapsedTime <= OrderDeliveryTime)
                    return iElapsedTime; // +1 로 이용중이던 타지점의 자동취소 방식을 우선은 따름.
                else
                    return -1 * (iElapsedTime - OrderDeliveryTime); // 초과
            }
        }

        [JsonIgnore]
        public int TotalDeliveryCharge
        {
            get
            {
                // Sum including VAT: with a 3000 charge, 500 shop support and 300 VAT this gives
                // 3800, while DeliveryCharge below gives 3500. Company support is part of neither
                // sum.
                return (this.OrderDeliveryCharge + this.OrderShopSupportFund + this.OrderVat);
            }
        }

        [JsonIgnore]
        public int DeliveryCharge
        {
            get
            {
                return (this.OrderDeliveryCharge + this.OrderShopSupportFund);
            }
        }

        [JsonIgnore]
        public int TotalDeliveryTime
        {
            get
            {
                // Adds DelayTime, the notifying delay_time value, not OrderDelayTime.
                return OrderDeliveryTime + DelayTime;
            }
        }
        // 예약시간 알림 배송소요시간
        [JsonIgnore]
        public int ReserveRestTimeMinutes
        {
            get
            {
                // Whole minutes until OrderReserveDatetime, truncated toward zero; negative once
                // the reservation time has passed. ReserveRestTime computes the same number.
                var elapsedTime = OrderReserveDatetime - DateTime.Now;
                var time = (int)(elapsedTime.TotalMinutes);
                return time;
            }
        }
        [JsonIgnore]
        public int ReserveRestTimeHour
        {
            get
            {
                var elapsedTime = OrderReserveDatetime - DateTime.Now;
                // Truncates to minutes first, then integer-divides by 60, which also truncates
                // toward zero: 150 minutes gives 2 and -90 minutes gives -1.
                var time = (int)(elapsedTime.TotalMinutes) / 60;
                return time;
            }
        }

        [JsonIgnore]
        public int ReserveRestTime
        {
            get
            {
                // Same value as ReserveRestTimeMinutes; this is the name MemberPropertyChanged
                // refreshes.
                var elapsedTime = OrderReserveDatetime - DateTime.Now;
                return (int)(elapsedTime.TotalMinutes);
            }
        }

        [JsonIgnore]
        public double OrderDestinationChangeDistanceKm
        {
            get
            {
                // Divides by 1000.0 so the fraction survives: 1500 gives 1.5, where integer
                // division would give 1.
                return OrderDestinationChangeDistance / 1000.0;
            }
        }

        [JsonIgnore]
        public string ReserveRestTimeString
        {
            get
            {
                var elapsedTime = OrderReserveDatetime - DateTime.Now;
                int iElapsedTime = (int)(elapsedTime.TotalMinutes);
                string str;
                // Hours are used only above 120 minutes and are truncated: 121 shows "2시간 후",
                // exactly 120 stays "120분 후", and a passed reservation shows negative minutes such
                // as "-5분 후".
                if (120 < iElapsedTime)
                    str = string.Format("{0}시간 후", iElapsedTime / 60);
                else
                    str = string.Format("{0}분 후", iElapsedTime);
                return str;
            }
        }

        /// <summary>
        /// 경과시간 포맷
        /// </summary>
        [JsonIgnore]
        public int ElapsedTime
        {
            get
            {
                // Elapsed mode counts minutes up from the start of the current phase; states with
                // no case here, such as Reserve or any cancel state, keep the initial -1.
                if (IsUseElapseTime)
                {
                    int elapsedTime = -1;
                    var state = this.OrderState;
                    TimeSpan elapsedSpan;
                    DateTime receiveOrRegDatetime;
                    switch (state)
                    {
                        // Wait, Hold and Takeout have no receive time yet, so they count from
                        // registration.
                        case OrderState.Wait:
                        case OrderState.Hold:
                        case OrderState.Takeout:
                            elapsedSpan = DateTime.Now - OrderRegDatetime;
                            elapsedTime = (int)elapsedSpan.TotalMinutes;
                            break;
                        case OrderState.Receive:
                        case OrderState.Call:
                        case OrderState.PickUp:
                        case OrderState.FakeCall:
                        case OrderState.FakeCallReserve:
                        case OrderState.FakeCallRider:
                            elapsedSpan = DateTime.Now - OrderReceiveDatetime;
                            elapsedTime = (int)elapsedSpan.TotalMinutes;
                            break;
                        case OrderState.Complete:
                            // Completed orders measure up to the completion time rather than to
                            // now, so the value stops changing once the order completes.
                            receiveOrRegDatetime = OrderReceiveDatetime;
                            if (receiveOrRegDatetime.Year != 1)
                            {
                                // 바로 배차된 경우에는 접수시간이 빈값이다.
                                elapsedSpan = OrderCompleteDatetime - OrderReceiveDatetime;
                                elapsedTime = (int)elapsedSpan.TotalMinutes;
                            }
                            else
                            {
                                // 접수시간이 비어있으면 자체전환된 건이다.
                                receiveOrRegDatetime = OrderSelfDatetime;
                                // With no receive time the completion is measured from
                                // OrderSelfDatetime if it is set, otherwise from OrderRegDatetime.
                                elapsedSpan = OrderCompleteDatetime - (1 < receiveOrRegDatetime.Year ? OrderSelfDatetime : OrderRegDatetime);
                                elapsedTime = (int)elapsedSpan.TotalMinutes;
                            }
                            break;
                        case OrderState.Self:
                            elapsedSpan = DateTime.Now - OrderSelfDatetime;
                            elapsedTime = (int)elapsedSpan.TotalMinutes;
                            break;
                        // SelfComplete uses the same fallback as the unreceived Complete case;
                        // TakeoutComplete always measures from registration.
                        case OrderState.SelfComplete:
                            receiveOrRegDatetime = OrderSelfDatetime;
                            elapsedSpan = OrderCompleteDatetime - (1 < receiveOrRegDatetime.Year ? OrderSelfDatetime : OrderRegDatetime);
                            elapsedTime = (int)elapsedSpan.TotalMinutes;
                            break;
                        case OrderState.TakeoutComplete:
                            elapsedSpan = OrderCompleteDatetime - OrderRegDatetime;
                            elapsedTime = (int)elapsedSpan.TotalMinutes;
                            break;
                    }
                    return elapsedTime;
                }
                else
                {
                    // Remaining mode counts down to start plus OrderDeliveryTime for Wait, the
                    // receive-and-dispatch states and Complete, counts down to the reservation for
                    // Reserve, and for the Self and Takeout states still counts up as in elapsed
                    // mode. Hold and the cancel states have no case and return -1.
                    int remainingTime = -1;
                    TimeSpan remainingSpan;
                    DateTime receiveOrRegDatetime;
                    switch (this.OrderState)
                    {
                        case OrderState.Wait:
                            receiveOrRegDatetime = OrderRegDatetime;
                            // Registered 10 minutes ago with OrderDeliveryTime 30 gives 30 - 10 =
                            // 20 minutes left; once the deadline passes the value turns negative.
                            remainingSpan = receiveOrRegDatetime.AddMinutes(OrderDeliveryTime) - DateTime.Now;
                            remainingTime = (int)remainingSpan.TotalMinutes;
                            break;
                        case OrderState.Receive:
                        case OrderState.Call:
                        case OrderState.PickUp:
                        case OrderState.FakeCall:
                        case OrderState.FakeCallReserve:
                        case OrderState.FakeCallRider:
                            receiveOrRegDatetime = OrderReceiveDatetime;
                            remainingSpan = receiveOrRegDatetime.AddMinutes(OrderDeliveryTime) - DateTime.Now;
                            remainingTime = (int)remainingSpan.TotalMinutes;
                            break;
                        case OrderState.Complete:
                            receiveOrRegDatetime = OrderReceiveDatetime;
                            if (receiveOrRegDatetime.Year == 1)
                            {
                                receiveOrRegDatetime = OrderRegDatetime;
                            }
                            // Complete compares the deadline with the completion time: 40 minutes
                            // allowed and completed 35 minutes after receipt gives 5, meaning 5
                            // minutes to spare; a late finish gives a negative number.
                            remainingSpan = receiveOrRegDatetime.AddMinutes(OrderDeliveryTime) - OrderCompleteDatetime;
                            remainingTime = (int)remainingSpan.TotalMinutes;
                            break;
                        case OrderState.Reserve:
                            remainingSpan = OrderReserveDatetime - DateTime.Now;
                            remainingTime = (int)remainingSpan.TotalMinutes;
                            break;
                        case OrderState.Self:
                            // Self has no deadline here, so it reports minutes elapsed since
                            // OrderSelfDatetime, as elapsed mode does.
                            remainingSpan = DateTime.Now - OrderSelfDatetime;
                            remainingTime = (int)remainingSpan.TotalMinutes;
                            break;
                        case OrderState.SelfComplete:
                            receiveOrRegDatetime = OrderSelfDatetime;
                            remainingSpan = OrderCompleteDatetime - (1 < receiveOrRegDatetime.Year ? OrderSelfDatetime : OrderRegDatetime);
                            remainingTime = (int)remainingSpan.TotalMinutes;
                            break;
                        case OrderState.Takeout:
                            remainingSpan = DateTime.Now - OrderRegDatetime;
                            remainingTime = (int)remainingSpan.TotalMinutes;
                            break;
                        case OrderState.TakeoutComplete:
                            remainingSpan = OrderCompleteDatetime - OrderRegDatetime;
                            remainingTime = (int)remainingSpan.TotalMinutes;
                            break;
                    }
                    return remainingTime;
                }
            }
        }

        [JsonIgnore]
        public string ElapsedTimeString
        {
            get
            {
                var state = this.OrderState;
                TimeSpan elapsedTime;
                DateTime orderReceiveDatatime;
                string strElapsedTimeString;

                // Both branches repeat the minute calculations of ElapsedTime, so a change to one
                // property's state mapping has to be mirrored in the other to keep the number and
                // its text in agreement.
                if (IsUseElapseTime)
                {
                    int iElapsedTime = -1;

                    switch (state)
                    {
                        case OrderState.Wait:
                        case OrderState.Hold:
                        case OrderState.Takeout:
                            elapsedTime = DateTime.Now - OrderRegDatetime;
                            iElapsedTime = (int)(elapsedTime.TotalMinutes);
                            break;

                        case OrderState.Receive:
                        case OrderState.Call:
                        case OrderState.PickUp:
                        case OrderState.FakeCall:
                        case OrderState.FakeCallReserve:
                        case OrderState.FakeCallRider:
                            elapsedTime = DateTime.Now - OrderReceiveDatetime;
                            iElapsedTime = (int)(elapsedTime.TotalMinutes);
                            break;

                        case OrderState.Complete:
                            orderReceiveDatatime = OrderReceiveDatetime;

                            if (orderReceiveDatatime.Year != 1)
                            {
                                elapsedTime = OrderCompleteDatetime - OrderReceiveDatetime;
                                iElapsedTime = (int)elapsedTime.TotalMinutes;
                            }
                            else
                            {
                                orderReceiveDatatime = OrderSelfDatetime;
                                elapsedTime = OrderCompleteDatetime - (1 < orderReceiveDatatime.Year ? OrderSelfDatetime : OrderRegDatetime);
                                iElapsedTime = (int)elapsedTime.TotalMinutes;
                            }
                            break;

                        case OrderState.Self:
                            elapsedTime = DateTime.Now - OrderSelfDatetime;
                            iElapsedTime = (int)(elapsedTime.TotalMinutes);
                            break;

                        case OrderState.SelfComplete:
                            orderReceiveDatatime = OrderSelfDatetime;
                            elapsedTime = OrderCompleteDatetime - (1 < orderReceiveDatatime.Year ? OrderSelfDatetime : OrderRegDatetime);
                            iElapsedTime = (int)elapsedTime.TotalMinutes;
                            break;

                        case OrderState.TakeoutComplete:
                            elapsedTime = OrderCompleteDatetime - OrderRegDatetime;
                            iElapsedTime = (int)elapsedTime.TotalMinutes;
                            break;
                    }

                    // A negative value gives an empty string; under one minute shows "방금 전" except
                    // for the completed states, which show "0분 경과"; 121 to 1439 minutes show
                    // truncated hours; anything up to 1440 inclusive shows minutes; above that
                    // shows truncated days. So 150 gives "2시간 경과", 1440 gives "1440분 경과" and 3000
                    // gives "2일 경과".
                    if (iElapsedTime < 0)
                    {
                        strElapsedTimeString = string.Empty;
                    }
                    else if (iElapsedTime < 1
                        && state != OrderState.Complete
                        && state != OrderState.SelfComplete
                        && state != OrderState.TakeoutComplete)
                    {
                        strElapsedTimeString = "방금 전";
                    }
                    else if (120 < iElapsedTime && iElapsedTime < 1440)
                    {
                        strElapsedTimeString = string.Format("{0}시간 경과", (iElapsedTime / 60));
                    }
                    else if (1440 >= iElapsedTime)
                    {
                        strElapsedTimeString = string.Format("{0}분 경과", iElapsedTime);
                    }
                    else
                    {
                        strElapsedTimeString = string.Format("{0}일 경과", iElapsedTime / 1440);
                    }

                    return strElapsedTimeString;
                }
                else
                {
                    // Each case sets one of the two counters: count-down states fill
                    // iRemainingTime and count-up states fill iElapsedTime, and the check below
                    // chooses the wording by which counter is no longer -1.
                    int iRemainingTime = -1;
                    int iElapsedTime = -1;

                    switch (state)
                    {
                        case OrderState.Wait:
                            orderReceiveDatatime = OrderRegDatetime;
                            elapsedTime = orderReceiveDatatime.AddMinutes(OrderDeliveryTime) - DateTime.Now;
                            iRemainingTime = (int)(elapsedTime.TotalMinutes);
                            break;

                        case OrderState.Receive:
                        case OrderState.Call:
                        case OrderState.PickUp:
                        case OrderState.FakeCall:
                        case OrderState.FakeCallReserve:
                        case OrderState.FakeCallRider:
                            orderReceiveDatatime = OrderReceiveDatetime;
                            elapsedTime = orderReceiveDatatime.AddMinutes(OrderDeliveryTime) - DateTime.Now;
                            iRemainingTime = (int)(elapsedTime.TotalMinutes);
                            break;

                        case OrderState.Complete:
                            orderReceiveDatatime = OrderReceiveDatetime;
                            if (orderReceiveDatatime.Year == 1)
                            {
                                orderReceiveDatatime = OrderRegDatetime;
                            }
                            elapsedTime = orderReceiveDatatime.AddMinutes(OrderDeliveryTime) - OrderCompleteDatetime;
                            iRemainingTime = (int)(elapsedTime.TotalMinutes);
                            break;

                        case OrderState.Reserve:
                            elapsedTime = OrderReserveDatetime - DateTime.Now;
                            iRemainingTime = (int)(elapsedTime.TotalMinutes);
                            break;

                        case OrderState.Self:
                            elapsedTime = DateTime.Now - OrderSelfDatetime;
                            iElapsedTime = (int)(elapsedTime.TotalMinutes);
                            break;

                        case OrderState.SelfComplete:
                            orderReceiveDatatime = OrderSelfDatetime;
                            elapsedTime = OrderCompleteDatetime - (1 < orderReceiveDatatime.Year ? OrderSelfDatetime : OrderRegDatetime);
                            iElapsedTime = (int)elapsedTime.TotalMinutes;
                            break;

                        case OrderState.Takeout:
                            elapsedTime = DateTime.Now - OrderRegDatetime;
                            iElapsedTime = (int)(elapsedTime.TotalMinutes);
                            break;

                        case OrderState.TakeoutComplete:
                            elapsedTime = OrderCompleteDatetime - OrderRegDatetime;
                            iElapsedTime = (int)elapsedTime.TotalMinutes;
                            break;
                    }

                    // Count-up states (Self, SelfComplete, Takeout, TakeoutComplete) are worded
                    // with the same "경과" rules as elapsed mode.
                    if (iElapsedTime != -1)
                    {
                        if (iElapsedTime < 0)
                        {
                            strElapsedTimeString = string.Empty;
                        }
                        else if (iElapsedTime < 1
                            && state != OrderState.Complete
                            && state != OrderState.SelfComplete
                            && state != OrderState.TakeoutComplete)
                        {
                            strElapsedTimeString = "방금 전";
                        }
                        else if (120 < iElapsedTime && iElapsedTime < 1440)
                        {
                            strElapsedTimeString = string.Format("{0}시간 경과", (iElapsedTime / 60));
                        }
                        else if (1440 >= iElapsedTime)
                        {
                            strElapsedTimeString = string.Format("{0}분 경과", iElapsedTime);
                        }
                        else
                        {
                            strElapsedTimeString = string.Format("{0}일 경과", iElapsedTime / 1440);
                        }
                    }
                    else
                    {
                        // Count-down wording: 121 to 1439 minutes show truncated hours, above 1440
                        // show truncated days, and everything from -59 up to 120, plus exactly
                        // 1440, shows minutes. So 150 gives "2시간 남음", 45 gives "45분 남음" and 3000
                        // gives "2일 남음".
                        if (120 < iRemainingTime && iRemainingTime < 1440)
                        {
                            strElapsedTimeString = string.Format("{0}시간 남음", iRemainingTime / 60);
                        }
                        else if (1440 < iRemainingTime)
                        {
                            strElapsedTimeString = string.Format("{0}일 남음", iRemainingTime / 1440);
                        }
                        else if (iRemainingTime < -59)
                        {
                            // Overdue by an hour or more is shown in whole negative hours: -150
                            // minutes gives 150 / 60 = 2, so "-2시간 남음".
                            int hours = -1 * (Math.Abs(iRemainingTime) / 60);
                            if (hours <= -24)
                                strElapsedTimeString = string.Format("{0}일 남음", -1 * (hours / 24));
                            else if (hours < 0)
                                strElapsedTimeString = string.Format("{0}시간 남음", hours);
                            else
                                strElapsedTimeString = string.Format("{0}분 남음", iRemainingTime);
                        }
                        else
                        {
                            strElapsedTimeString = string.Format("{0}분 남음", iRemainingTime);
                        }

                        // Reservations count toward their start time, so the suffix "남음" is
                        // swapped for "후", turning "2시간 남음" into "2시간 후".
                        if (state == OrderState.Reserve)
                        {
                            strElapsedTimeString = strElapsedTimeString.Replace("남음", "후");
                        }
                    }

                    return strElapsedTimeString;
                }
            }
        }

        /// <summary>
        /// 메뉴와 메뉴옵션 요약보기
        /// </summary>
        [JsonIgnore]
        public string OrderMenuContent
        {
            get
            {
                // Shows the first menu name plus the count of the rest: three items whose first is
                // named "A" give "A 외 2건"; one item gives just its name, and an empty menu gives
                // an empty string.
                string strMenuContent = string.Empty;
                if (1 < this.OrderMenu.Count)
                    strMenuContent = string.Format("{0} 외 {1}건", this.OrderMenu[0].MenuName, this.OrderMenu.Count - 1);
                else if (1 == this.OrderMenu.Count)
                    strMenuContent = string.Format("{0}", this.OrderMenu[0].MenuName);
                return strMenuContent;
            }
        }

        [JsonIgnore]
        public string OrderMenuAllContent
        {
            get
            {
                StringBuilder _strMenuContent = new StringBuilder();

                if (OrderMenu.Count == 1)
                {
                    _strMenuContent.Append(string.Format("{0}", OrderMenu[0].MenuNameAndOption));
                }
                else if (1 < OrderMenu.Count)
                {
                    // With several entries only the first uses MenuName without options; a single
                    // entry and every later entry use MenuNameAndOption, joined with ", ".
                    _strMenuContent.Append(OrderMenu[0].MenuName);

                    for (int i = 1; i < OrderMenu.Count; i++)
                    {
                        _strMenuContent.Append(string.Format(", {0}", OrderMenu[i].MenuNameAndOption));
                    }
                }

                return _strMenuContent.ToString();
            }
        }

        /// <summary>
        /// 파트너 - 주문번호 표시 로직
        /// </summary>
        [JsonIgnore]
        public string ShowOrderIdx
        {
            get
            {
                // OrderIdx must be non-null here. Ids longer than 8 characters are read as one
                // leading character, a six-digit yyMMdd stamp at positions 1 to 6, then the rest;
                // shorter ids are shown as they are.
                if (8 < this.OrderIdx.Length)
                {
                    // Compared with the local date from DateTime.Now, so today's orders show only
                    // the part after the stamp: today's stamp followed by "0012" shows "0012".
                    if (this.OrderIdx.Substring(1, 6) == DateTime.Now.ToString("yyMMdd"))
                    {
                        return this.OrderIdx.Substring(7);
                    }
                    else
                    {
                        // Other days keep the stamp: a hyphen goes in after it and the leading
                        // character is dropped, giving the stamp, "-", then "0012".
                        return this.OrderIdx.Insert(7, "-").Substring(1);
                    }
                }
                else
                    return OrderIdx;
            }
        }

        /// <summary>
        /// 파트너 - 화면에 표시될 주소
        /// </summary>
        [JsonIgnore]
        public string ShowAddress
        {
            get
            {
                // Destination text built from both address forms according to the static
                // DefaultDestinationAddressType.
                return GetShowAddress(this.OrderDestinationJibunAddress, this.OrderDestinationRoadAddress);
            }
        }

        [JsonIgnore]
        public string ShowShopAddress
        {
            get
            {
                // The shop address is passed as the jibun argument with no road value, so every
                // display mode ends up showing ShopAddress, trimmed of its region prefix.
                return GetShowAddress(this.ShopAddress, null);
            }
        }

        /// <summary>
        /// Trims a leading region prefix from each address, then combines the two by display mode;
        /// a missing form falls back to the other, and when both are empty the result is an empty
        /// string.
        /// </summary>
        private string GetShowAddress(string jibun, string road)
        {
            string strOrderAddress = "";
            string[] jibunArr;
            string[] roadArr;
            // Matched with Contains against the first word, so a first word that merely includes
            // one of these names also counts as a region.
            string[] regionNames =
            {
                "서울", "부산", "대구", "인천", "광주", "대전", "울산", "세종", "경기", "강원",
                "충북", "충남", "충청", "전북", "전남", "전라", "경북", "경남", "경상", "제주"
            };

            if (!string.IsNullOrEmpty(jibun))
            {
                jibunArr = jibun.Split(' ');
                // Needs at least three words so that something remains after dropping two; each
                // IndexOf/Substring pair removes one word, so "W1 W2 W3 W4" becomes "W3 W4". With
                // two words or no region match the text is left as it is.
                if (2 < jibunArr.Length && regionNames.Any(region => jibunArr[0].Contains(region)))
                {
                    jibun = jibun.Substring(jibun.IndexOf(' ') + 1);
                    jibun = jibun.Substring(jibun.IndexOf(' ') + 1);
                }
            }

            if (!string.IsNullOrEmpty(road))
            {
                roadArr = road.Split(' ');
                if (2 < roadArr.Length && regionNames.Any(region => roadArr[0].Contains(region)))
                {
                    road = road.Substring(road.IndexOf(' ') + 1);
                    road = road.Substring(road.IndexOf(' ') + 1);
                }
            }

            // Read once from the static setting; any value without its own case shares the
            // RoadJibun branch through the default label.
            var type = DefaultDestinationAddressType;
          
            switch (type)
            {
                case DestinationAddressType.RoadJibun:
                default:
                    {
                        if (string.IsNullOrEmpty(road))
                        {
                            strOrderAddress = string.IsNullOrEmpty(jibun) ? "" : jibun;
                        }
                        else
                        {
                            // RoadJibun puts the road form first with the jibun form in
                            // parentheses, as "road(jibun)", and shows whichever one exists when
                            // the other is empty.
                            strOrderAddress = string.IsNullOrEmpty(jibun) ? road : string.Format("{0}({1})", road, jibun);
                        }

                        break;
                    }
                // Jibun and Road show only their preferred form, using the other only when the
                // preferred one is empty.
                case DestinationAddressType.Jibun:
                    {
                        if (string.IsNullOrEmpty(jibun))
                        {
                            strOrderAddress = string.IsNullOrEmpty(road) ? "" : road;
                        }
                        else
                        {
                            strOrderAddress = jibun;
                        }

                        break;
                    }
                case DestinationAddressType.Road:
                    {
                        if (string.IsNullOrEmpty(road))
                        {
                            strOrderAddress = string.IsNullOrEmpty(jibun) ? "" : jibun;
                        }
                        else
                        {
                            strOrderAddress = road;
                        }

                        break;
                    }
                case DestinationAddressType.JibunRoad:
                    {
                        if (string.IsNullOrEmpty(jibun))
                        {
                            strOrderAddress = string.IsNullOrEmpty(road) ? "" : road;
                        }
                        else
                        {
                            // JibunRoad mirrors RoadJibun and gives "jibun(road)".
                            strOrderAddress = string.IsNullOrEmpty(road) ? jibun : string.Format("{0}({1})", jibun, road);
                        }

                        break;
                    }
            }
            return strOrderAddress;
        }

        /// <summary>
        /// 파트너 문서상의 주소 u 던 전체주소(동, 리까지 표시되었음)
        /// </summary>
        [JsonIgnore]
        public string ShowAddressAll
        {
            get
            {
                // Appends the jibun detail line after a space even when the shown address came
                // from the road form; a null detail leaves a trailing space.
                return string.Format("{0} {1}", this.ShowAddress, this.OrderDestinationJibunAddressSub);
            }
        }

        /// <summary>
        /// 지번주소이 3개이면 동/리(서울 종로구 계동길 120) 까지만 표시. 4개이면 동/리(부산 남구 우암동1가 4-1) 까지만 표시
        /// </summary>
        [JsonIgnore]
        public string ShowJibunAddress
        {
            get
            {
                string strShowAddress = this.OrderDestinationJibunAddress;
                if (!String.IsNullOrEmpty(strShowAddress))
                {
                    // Unlike GetShowAddress, the first two words are removed whenever there are
                    // three or more, without checking for a region name, and the display mode is
                    // ignored.
                    if (2 < strShowAddress.Split(' ').Length) // 서울(시도) 종로구(시군구) 계동(이)길,혜화(이)길
                    {
                        strShowAddress = strShowAddress.Substring(strShowAddress.IndexOf(' ') + 1);
                        strShowAddress = strShowAddress.Substring(strShowAddress.IndexOf(' ') + 1);
                    }
                }

                return strShowAddress;
            }
            // The setter discards any value, so the property always reflects
            // OrderDestinationJibunAddress, and the copy constructor's write to it has no effect.
            set { }
        }

        [JsonIgnore]
        public string ShowRoadAddress
        {
            get
            {
                string strShowAddress = this.OrderDestinationRoadAddress;
                if (!string.IsNullOrEmpty(strShowAddress))
                {
                    // Same trimming as ShowJibunAddress, applied to the road address.
                    if (2 < strShowAddress.Split(' ').Length) // 서울(시도) 종로구(시군구) 계동(이)길,혜화(이)길
                    {
                        strShowAddress = strShowAddress.Substring(strShowAddress.IndexOf(' ') + 1);
                        strShowAddress = strShowAddress.Substring(strShowAddress.IndexOf(' ') + 1);
                    }
                }

                return strShowAddress;
            }
            set { }
        }

        /// <summary>
        /// 파트너 - 결제승인번호 표시
        /// </summary>
        [JsonIgnore]
        public string ShowPaymentApproveNumber
        {
            get
            {
                // Only Card or Variety payments with a positive PaymentCost produce text; N0
                // groups thousands by the current culture, so 12000 becomes "12,000원" followed by
                // a line break and "[CardName(PaymentApproveNumber)]".
                if ((this.OrderFoodPaymentType == OrderFoodPaymentType.Card
                    || this.OrderFoodPaymentType == OrderFoodPaymentType.Variety) && 0 < PaymentCost)
                    return string.Format("{0:N0}원\r\n[{1}({2})]", PaymentCost, CardName, PaymentApproveNumber);
                else
                    return string.Empty;
            }
        }

        [JsonIgnore]
        public DateTime ChangedTime
        {
            get
            {
                // Picks the timestamp of the current state's latest transition; states without a
                // case, such as Takeout, keep OrderRegDatetime. Hold is grouped with the fake-call
                // states and reports OrderReceiveDatetime.
                DateTime lasterChangeDateTime = this.OrderRegDatetime;
                switch (this.OrderState)
                {
                    case OrderState.Reserve:
                        lasterChangeDateTime = this.OrderReserveDatetime;
                        break;
                    case OrderState.Wait:
                        lasterChangeDateTime = this.OrderWaitDatetime;
                        break;
                    case OrderState.Receive:
                        lasterChangeDateTime = this.OrderReceiveDatetime;
                        break;
                    case OrderState.Call:
                        lasterChangeDateTime = this.OrderCallDatetime;
                        break;
                    case OrderState.PickUp:
                        lasterChangeDateTime = this.OrderPickupDatetime;
                        break;
                    case OrderState.Complete:
                    case OrderState.SelfComplete:
                    case OrderState.TakeoutComplete:
                        lasterChangeDateTime = this.OrderCompleteDatetime;
                        break;
                    case OrderState.Cancel:
                    case OrderState.SelfCancel:
                    case OrderState.TakeoutCancel:
                        lasterChangeDateTime = this.OrderCancelDatetime;
                        break;
                    case OrderState.FakeCall:
                    case OrderState.FakeCallReserve:
                    case OrderState.FakeCallRider:
                    case OrderState.Hold:
                        lasterChangeDateTime = this.OrderReceiveDatetime;
                        break;

                    case OrderState.Self:
                        lasterChangeDateTime = this.OrderSelfDatetime;
                        break;
                }
                return lasterChangeDateTime;
            }
        }

        /// <summary>
        /// Notifying state value kept apart from OrderState and excluded from JSON.
        /// </summary>
        OrderState _SelectedOrderState;
        [JsonIgnore]
        public OrderState SelectedOrderState
        {
            get { return _SelectedOrderState; }
            set
            {
                _SelectedOrderState = value;
                OnPropertyChanged(nameof(SelectedOrderState));
            }
        }

        [JsonIgnore]
        public string ShowButtonContent
        {
            get
            {
                // Returns a key string naming the main action for the current state rather than
                // display text; a state with no case returns an empty string.
                OrderState state = this.OrderState;
                switch (state)
                {
                    case OrderState.Takeout: return "TakeoutComplete"; // 완료
                    case OrderState.Self: return "SelfComplete"; // 완료
                    case OrderState.Call:
                    case OrderState.Complete:
                    case OrderState.PickUp: return "Rider"; // 라이더
                    case OrderState.Wait: case OrderState.Reserve: return "Receive"; // 접수
                    case OrderState.Receive:
                    case OrderState.FakeCall:
                    case OrderState.FakeCallReserve:
                    case OrderState.FakeCallRider:
                    case OrderState.Hold:
                        return "Cancel"; // 취소
                    case OrderState.Cancel:
                    case OrderState.SelfCancel:
                    case OrderState.SelfComplete:
                    case OrderState.TakeoutCancel:
                    case OrderState.TakeoutComplete: return "ReReceive"; // 다시받기
                    default: return string.Empty;
                }
            }
        }

        [JsonIgnore]
        public List<OrderState> OrderListActionComboBoxItems
        {
            get
            {
                // A new list is built on every read, so changing it does not affect later reads;
                // states without a case, such as Receive or Cancel, get an empty list.
                var comboBoxItems = new List<OrderState>();

                OrderState state = this.OrderState;
                switch (state)
                {
                    case OrderState.Wait:
                        {
                            comboBoxItems.Add(OrderState.Reserve);

                            // Quick orders in Wait are offered only Reserve; other work types also
                            // get the three self-handling states.
                            if (this.OrderWorkType != OrderWorkType.Quick)
                            {
                                comboBoxItems.Add(OrderState.Self);
                                comboBoxItems.Add(OrderState.SelfComplete);
                                comboBoxItems.Add(OrderState.SelfCancel);
                            }
                            break;
                        }
                    case OrderState.Reserve:
                        {
                            comboBoxItems.Add(OrderState.Cancel);
                            break;
                        }
                    case OrderState.Call:
                        {
                            comboBoxItems.Add(OrderState.ChangeToReceive);
                            comboBoxItems.Add(OrderState.OrderCancel);
                            break;
                        }
                    case OrderState.Self:
                        {
                            comboBoxItems.Add(OrderState.Wait);
                            comboBoxItems.Add(OrderState.Receive);
                            comboBoxItems.Add(OrderState.Cancel);
                            break;
                        }
                    case OrderState.SelfComplete:
                        {
                            comboBoxItems.Add(OrderState.SelfCancel);
                            break;
                        }
                    case OrderState.Takeout:
                    case OrderState.TakeoutComplete:
                        {
                            comboBoxItems.Add(OrderState.TakeoutCancel);
                            break;
                        }
                }

                return comboBoxItems;
            }
        }

        [JsonIgnore]
        public string CombineSupportFundString
        {
            get
            {
                string companySupportFundStr = string.Empty;
                if (0 < OrderCompanySupportFund)
                    companySupportFundStr = "(회)" + OrderCompanySupportFund.ToString("###,###;###,###;0");

                string shopSupportFundStr = string.Empty;
                if (0 < OrderShopSupportFund)
                    shopSupportFundStr = "(상)" + OrderShopSupportFund.ToString("###,###;###,###;0");

                // Trim removes the joining space when only one part is present: company 1500 and
                // shop 500 give "(회)1,500 (상)500", company 0 and shop 500 give "(상)500", and
                // neither gives an empty string.
                return (companySupportFundStr + " " + shopSupportFundStr).Trim();
            }
        }

        [JsonIgnore]
        public List<string> OrderStateTimeList
        {
            get
            {
                // Builds labeled HH:mm times for the current state; the call and pickup times are
                // added only when set, while the receive, completion and cancel times are added
                // unconditionally, so an unset one prints as "00:00".
                List<string> timeStringList = new List<string>();

                OrderState state = this.OrderState;
                switch (state)
                {
                    case OrderState.Wait:
                        {
                            timeStringList.Add(string.Format("대기 {0:HH:mm}", this.OrderWaitDatetime));
                            break;
                        }
                    case OrderState.Receive:
                    case OrderState.FakeCall:
                    case OrderState.FakeCallReserve:
                    case OrderState.FakeCallRider:
                    case OrderState.Hold:
                        {
                            timeStringList.Add(string.Format("접수 {0:HH:mm}", this.OrderReceiveDatetime));
                            break;
                        }

                    case OrderState.Call:
                        {
                            timeStringList.Add(string.Format("접수 {0:HH:mm}", this.OrderReceiveDatetime));
                            if (1 < this.OrderCallDatetime.Year)
                                timeStringList.Add(string.Format("배차 {0:HH:mm}", this.OrderCallDatetime));
                            break;
                        }

                    case OrderState.PickUp:
                        {
                            timeStringList.Add(string.Format("접수 {0:HH:mm}", this.OrderReceiveDatetime));

                            if (1 < this.OrderCallDatetime.Year)
                                timeStringList.Add(string.Format("배차 {0:HH:mm}", this.OrderCallDatetime));

                            if (1 < this.OrderPickupDatetime.Year)
                                timeStringList.Add(string.Format("픽업 {0:HH:mm}", this.OrderPickupDatetime));
                            break;
                        }

                    case OrderState.Complete:
                        {
                            timeStringList.Add(string.Format("접수 {0:HH:mm}", this.OrderReceiveDatetime));

                            if (1 < this.OrderCallDatetime.Year)
                                timeStringList.Add(string.Format("배차 {0:HH:mm}", this.OrderCallDatetime));

                            if (1 < this.OrderPickupDatetime.Year)
                                timeStringList.Add(string.Format("픽업 {0:HH:mm}", this.OrderPickupDatetime));

                            timeStringList.Add(string.Format("완료 {0:HH:mm}", this.OrderCompleteDatetime));
                            break;
                        }

                    case OrderState.Cancel:
                        {
                            timeStringList.Add(string.Format("접수 {0:HH:mm}", this.OrderReceiveDatetime));

                            if (1 < this.OrderCallDatetime.Year)
                                timeStringList.Add(string.Format("배차 {0:HH:mm}", this.OrderCallDatetime));

                            if (1 < this.OrderPickupDatetime.Year)
                                timeStringList.Add(string.Format("픽업 {0:HH:mm}", this.OrderPickupDatetime));

                            timeStringList.Add(string.Format("취소 {0:HH:mm}", this.OrderCancelDatetime));
                            break;
                        }

                    case OrderState.Reserve:
                        {
                            // Reserve, Takeout and the Self states label OrderRegDatetime, not the
                            // reservation or self time.
                            timeStringList.Add(string.Format("예약 {0:HH:mm}", this.OrderRegDatetime));
                            break;
                        }

                    case OrderState.Takeout:
                        {
                            timeStringList.Add(string.Format("포장 {0:HH:mm}", this.OrderRegDatetime));
                            break;
                        }

                    case OrderState.TakeoutCancel:
                        {
                            timeStringList.Add(string.Format("포장 {0:HH:mm}", this.OrderRegDatetime));
                            timeStringList.Add(string.Format("취소 {0:HH:mm}", this.OrderCancelDatetime));
                            break;
                        }

                    case OrderState.TakeoutComplete:
                        {
                            timeStringList.Add(string.Format("포장 {0:HH:mm}", this.OrderRegDatetime));
                            timeStringList.Add(string.Format("완료 {0:HH:mm}", this.OrderCompleteDatetime));
                            break;
                        }

                    case OrderState.Self:
                        {
                            timeStringList.Add(string.Format("자체 {0:HH:mm}", this.OrderRegDatetime));
                            break;
                        }
                    case OrderState.SelfCancel:
                        {
                            timeStringList.Add(string.Format("자체 {0:HH:mm}", this.OrderRegDatetime));
                            timeStringList.Add(string.Format("취소 {0:HH:mm}", this.OrderCancelDatetime));
                            break;
                        }
                    case OrderState.SelfComplete:
                        {
                            timeStringList.Add(string.Format("자체 {0:HH:mm}", this.OrderRegDatetime));
                            timeStringList.Add(string.Format("완료 {0:HH:mm}", this.OrderCompleteDatetime));
                            break;
                        }
                }

                return timeStringList;
            }
        }
        /// <summary>
        /// OrderDeliveryChargeDetail starts empty from the default constructor; OrderModifyInfoList
        /// stays null until it is set or deserialized.
        /// </summary>
        [JsonProperty("order_modify_info_list")]
        public ObservableCollection<OrderModifyInfo> OrderModifyInfoList { get; set; }

        [JsonProperty("order_delivery_charge_detail")]
        public ObservableCollection<OrderDeliveryChargeDetail> OrderDeliveryChargeDetail { get; set; }

        /// <summary>
        /// Pre-creates OrderMenu, which the menu summaries and ReReceiveCopy read, and
        /// OrderDeliveryChargeDetail, so a fresh order starts with empty lists for them; the other
        /// collections stay null.
        /// </summary>
        public OrderInfo()
        {
            OrderMenu = new ObservableCollection<MenuInfo>();
            OrderDeliveryChargeDetail = new ObservableCollection<OrderDeliveryChargeDetail>();
        }

        /// <summary>
        /// OrderInfo 복사 생성자
        /// </summary>
        /// <param name="orderInfo"></param>
        public OrderInfo(OrderInfo orderInfo)
        {
            // GetProperties returns public instance and static properties, so the static settings
            // are also read and written back with their own values. The default constructor is not
            // chained, so any collection the source holds as null stays null in the copy.
            PropertyInfo[] pInfos = typeof(OrderInfo).GetProperties();
            foreach (var pInfo in pInfos)
            {
                // Properties without a public setter, such as OrderHistoryList and most computed
                // values, are skipped.
                if (pInfo.GetSetMethod() == null)
                {
                    continue;
                }

                var type = pInfo.PropertyType;
                switch (type.Name)
                {
                    // Switches on the CLR type name, so "List`1" matches any generic List, and
                    // such properties are not copied.
                    case "List`1":
                        continue;
                    // ObservableCollection properties of the four listed element types get a new
                    // collection holding the same item objects, so adding or removing items in the
                    // copy leaves the source alone, but editing an item affects both. Any other
                    // element type, such as the string collection ChargeItemList, falls through to
                    // the final continue and stays null.
                    case "ObservableCollection`1":
                        var genericT = type.GetGenericArguments()[0];

                        if (genericT is null)
                        {
                            continue;
                        }

                        if (genericT == typeof(MenuInfo))
                        {
                            var source = (ObservableCollection<MenuInfo>)pInfo.GetValue(orderInfo, null);

                            if (source is null)
                            {
                                continue;
                            }

                            pInfo.SetValue(this, new ObservableCollection<MenuInfo>(source), null);

                            continue;
                        }

                        if (genericT == typeof(OrderDeliveryChargeDetail))
                        {
                            var source = (ObservableCollection<OrderDeliveryChargeDetail>)pInfo.GetValue(orderInfo, null);

                            if (source is null)
                            {
                                continue;
                            }

                            pInfo.SetValue(this, new ObservableCollection<OrderDeliveryChargeDetail>(source), null);

                            continue;
                        }

                        if (genericT == typeof(OrderHistoryAndPaymentHistory))
                        {
                            var source = (ObservableCollection<OrderHistoryAndPaymentHistory>)pInfo.GetValue(orderInfo, null);
                            if (source is null)
                            {
                                continue;
                            }

                            pInfo.SetValue(this, new ObservableCollection<OrderHistoryAndPaymentHistory>(source), null);

                            continue;
                        }

                        if (genericT == typeof(OrderModifyInfo))
                        {
                            var source = (ObservableCollection<OrderModifyInfo>)pInfo.GetValue(orderInfo, null);

                            if (source is null)
                            {
                                continue;
                            }

                            pInfo.SetValue(this, new ObservableCollection<OrderModifyInfo>(source), null);

                            continue;
                        }

                        continue;
                }

                // Everything else is assigned directly, so PenaltyPaymentInfo is shared rather
                // than duplicated. Setters that notify raise OnPropertyChanged on the new object
                // as they run.
                pInfo.SetValue(this, pInfo.GetValue(orderInfo, null), null);
            }
        }

        /// <summary>
        /// 재접수 주문 생성
        /// </summary>
        /// <returns></returns>
        public OrderInfo ReReceiveCopy()
        {
            // Built through the default constructor, so OrderDeliveryChargeDetail starts empty and
            // no id, state, timestamps, rider or payment data carry over. Route and link method
            // are fixed to Shop and Direct whatever the source used, only the shop support fund is
            // copied, and the menu is a new collection sharing the same MenuInfo objects.
            OrderInfo orderInfo = new OrderInfo
            {
                IsReReceiveOrder = true,

                OrderRoute = OrderRoute.Shop,
                OrderLinkMethod = OrderLinkMethod.Direct,

                OrderWorkType = this.OrderWorkType,

                OrderDestinationRoadAddress = this.OrderDestinationRoadAddress,
                OrderDestinationRoadAddressSub = this.OrderDestinationRoadAddressSub,
                OrderDestinationJibunAddress = this.OrderDestinationJibunAddress,
                OrderDestinationJibunAddressSub = this.OrderDestinationJibunAddressSub,

                OrderDestinationTelNo = this.OrderDestinationTelNo,
                OrderDestinationLat = this.OrderDestinationLat,
                OrderDestinationLng = this.OrderDestinationLng,
                OrderDestinationAddressCode = this.OrderDestinationAddressCode,
                OrderDestinationAddressType = this.OrderDestinationAddressType,

                OrderShopSupportFund = this.OrderShopSupportFund,

                OrderFoodCost = this.OrderFoodCost,
                OrderFoodPaymentType = this.OrderFoodPaymentType,
                OrderDeliveryMemo = this.OrderDeliveryMemo,
                OrderDeliveryTime = this.OrderDeliveryTime,
                OrderCookAfterCallUseYn = this.OrderCookAfterCallUseYn,

                OrderMenu = new ObservableCollection<MenuInfo>(this.OrderMenu),
            };

            // Quick orders also take over the shop name, phone, address, codes and coordinates and
            // the destination name; other work types leave them unset.
            if (this.OrderWorkType == OrderWorkType.Quick)
            {
                orderInfo.ShopDepartureName = this.ShopDepartureName;
                orderInfo.OrderDestinationName = this.OrderDestinationName;

                orderInfo.ShopTelNo = this.ShopTelNo;
                orderInfo.ShopAddress = this.ShopAddress;
                orderInfo.ShopAddressSub = this.ShopAddressSub;
                orderInfo.ShopAddressCode = this.ShopAddressCode;
                orderInfo.ShopAddressType = this.ShopAddressType;

                orderInfo.ShopAddressLng = this.ShopAddressLng;
                orderInfo.ShopAddressLat = this.ShopAddressLat;
            }

            return orderInfo;
        }

        /// <summary>
        /// Starts at -1 rather than 0 and is excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public int PaymentTotalCount
        { get; set; } = -1;

        /// <summary>
        /// Raises change notifications for values that depend on DateTime.Now or on auto-properties
        /// that do not notify, so bound views refresh. Nothing here schedules it; those values
        /// update on screen only when something invokes this method.
        /// </summary>
        public void MemberPropertyChanged()
        {
            this.OnPropertyChanged("PickupDelayTime");
            this.OnPropertyChanged("RiderPickupDelayTime");
            this.OnPropertyChanged("RemainingRequestTime");
            this.OnPropertyChanged("OrderShopSupportFund");
            this.OnPropertyChanged("OrderCompanySupportFund");
            this.OnPropertyChanged("ShowAddress");
            this.OnPropertyChanged("CallElapsedTime");
            this.OnPropertyChanged("OrderMenuContent");
            this.OnPropertyChanged("StateProgressValue");
            this.OnPropertyChanged("OrderDeliveryTime");
            this.OnPropertyChanged("ReserveRestTime");
            this.OnPropertyChanged("ReserveRestTime");
            this.OnPropertyChanged("ReservePassTime");
            this.OnPropertyChanged("ReserveRestTimeString");
            this.OnPropertyChanged("ElapsedTime");
            this.OnPropertyChanged("ElapsedTimeString");
        }

        /// <summary>
        /// Returns OrderIdx, which may be null, so lists and debuggers show the order by its id.
        /// </summary>
        public override string ToString()
        {
            return this.OrderIdx;
        }
    }
}
