/*
 * Draws one order as an entry in a ListBox and turns clicks on that entry into commands. Assigning
 * OrderInfo runs OrderInfoChanged, which rebuilds the whole entry from the order: header color,
 * state label and time, addresses, amounts and action buttons. It then calls the smaller Set*
 * helpers, and each display option property re-runs only its own helper when it changes.
 * OrderInfoChanged also stores which command the main action button stands for in a private field.
 * Every click handler first selects this entry in the owning ListBox and then sends an
 * OrderListCommand to the bound Command.
 */
namespace QualaTix.CustomControl
{
    using Common;
    using Models;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Text.RegularExpressions;
    using System.Windows.Input;

    /// <summary>받은 주문 리스트 아이템 컨트롤</summary>
    public partial class OrderListBoxItem : UserControl
    {
        /// <summary>조리완료 사용 의존 변수</summary>
        public static readonly DependencyProperty IsUseCompleteCookProperty =
            DependencyProperty.Register("IsUseCompleteCook", typeof(bool), typeof(OrderListBoxItem), new PropertyMetadata(false, new PropertyChangedCallback(IsUseCompleteCookChanged)));

        /// <summary>메뉴 사용 의존 변수</summary>
        public static readonly DependencyProperty IsUseMenuProperty =
            DependencyProperty.Register("IsUseMenu", typeof(bool), typeof(OrderListBoxItem), new PropertyMetadata(false, new PropertyChangedCallback(IsUseMenuChanged)));

        /// <summary>VAT별도표시1</summary>
        public static readonly DependencyProperty IsManageVatSeparateDisplayProperty =
            DependencyProperty.Register("IsManageVatSeparateDisplay", typeof(bool), typeof(OrderListBoxItem), new PropertyMetadata(false, new PropertyChangedCallback(IsManageVatSeparateChanged)));

        /// <summary>업장주문변경이력 사용 의존 변수</summary>
        public static readonly DependencyProperty IsUseManageShopOrderChangeProperty =
            DependencyProperty.Register("IsUseManageShopOrderChange", typeof(bool), typeof(OrderListBoxItem), new PropertyMetadata(false, new PropertyChangedCallback(IsUseManageShopOrderChanged)));

        /// <summary>콜센터배차시간표시 사용 의존 변수</summary>
        public static readonly DependencyProperty IsManageAssignCallShowYnProperty =
            DependencyProperty.Register("IsManageAssignCallShowYn", typeof(bool), typeof(OrderListBoxItem), new PropertyMetadata(false, new PropertyChangedCallback(IsManageAssignCallShowYnChanged)));

        /// <summary>가게지원금표시 의존 변수</summary>
        public static readonly DependencyProperty IsManageSupportFundShowYnProperty =
            DependencyProperty.Register("IsManageSupportFundShowYn", typeof(bool), typeof(OrderListBoxItem), new PropertyMetadata(false, new PropertyChangedCallback(IsManageSupportFundShowYnChanged)));

        /// <summary>콜 경과 시간 의존 변수</summary>
        public static readonly DependencyProperty CallElapsedTimeProperty =
            DependencyProperty.Register("CallElapsedTime", typeof(int), typeof(OrderListBoxItem), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(CallElapsedTimeChanged)));

        /// <summary>예약 남은 시간 의존 변수</summary>
        public static readonly DependencyProperty ReserveRestTimeProperty =
            DependencyProperty.Register("ReserveRestTime", typeof(int), typeof(OrderListBoxItem), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(ReserveRestTimeChanged)));

        /// <summary>경과 시간 표시 의존 변수</summary>
        public static readonly DependencyProperty ElapsedTimeProperty =
            DependencyProperty.Register("ElapsedTime", typeof(string), typeof(OrderListBoxItem), new FrameworkPropertyMetadata("", new PropertyChangedCallback(ElapsedTimeChanged)));

        /// <summary>주문 정보 의존 변수</summary>
        public static readonly DependencyProperty OrderInfoProperty =
            DependencyProperty.Register("OrderInfo", typeof(OrderInfo), typeof(OrderListBoxItem), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OrderInfoChanged)));

        /// <summary>COMMAND</summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(OrderListBoxItem));

        /// <summary>조리완료 사용 여부</summary>
        public bool IsUseCompleteCook
        {
            // Wraps IsUseCompleteCookProperty, which defaults to false. WPF calls
            // IsUseCompleteCookChanged only when the effective value changes, so setting the same
            // value again does not refresh the food-out buttons.
            get { return (bool)GetValue(IsUseCompleteCookProperty); }
            set { SetValue(IsUseCompleteCookProperty, value); }
        }

        /// <summary>메뉴 사용 여부</summary>
        public bool IsUseMenu
        {
            // Defaults to false. Even when it is false, the menu area still appears for orders
            // whose OrderLinkMethod is not Direct, so this flag only decides the outcome for
            // Direct orders.
            get { return (bool)GetValue(IsUseMenuProperty); }
            set { SetValue(IsUseMenuProperty, value); }
        }

        /// <summary>VAT별도표시 여부</summary>
        public bool IsManageVatSeparateDisplay
        {
            // When true, the delivery charge field shows DeliveryCharge and the VAT amount appears
            // next to it. When false, the field shows TotalDeliveryCharge and the VAT area is
            // collapsed.
            get { return (bool)GetValue(IsManageVatSeparateDisplayProperty); }
            set { SetValue(IsManageVatSeparateDisplayProperty, value); }
        }

        /// <summary>업장 주문 변경이력 여부</summary>
        public bool IsUseManageShopOrderChange
        {
            // Together with the order state, this decides whether the call-cancel combo box
            // appears. The combo box appears only for Call orders and only when this value is
            // true.
            get { return (bool)GetValue(IsUseManageShopOrderChangeProperty); }
            set { SetValue(IsUseManageShopOrderChangeProperty, value); }
        }

        /// <summary>콜센터배차시간표시 여부</summary>
        public bool IsManageAssignCallShowYn
        {
            // Has an effect only on Call orders whose OrderAssignCallYn is false. For those orders
            // the state label and the "배차" entries of the state-time popup are relabelled.
            get { return (bool)GetValue(IsManageAssignCallShowYnProperty); }
            set { SetValue(IsManageAssignCallShowYnProperty, value); }
        }

        /// <summary>가게지원금표시 여부</summary>
        public bool IsManageSupportFundShowYn
        {
            // When true, the support-fund title is shown. The amount is shown as well, but only if
            // the shop and company funds add up to more than zero.
            get { return (bool)GetValue(IsManageSupportFundShowYnProperty); }
            set { SetValue(IsManageSupportFundShowYnProperty, value); }
        }

        /// <summary>콜 경과 시간</summary>
        public int CallElapsedTime
        {
            get { return (int)GetValue(CallElapsedTimeProperty); }
            set { SetValue(CallElapsedTimeProperty, value); }
        }

        /// <summary>예약 남은 시간</summary>
        public int ReserveRestTime
        {
            // The drawing code here does not read this value. A change only makes
            // ReserveRestTimeChanged redraw the time area from OrderInfo.ReserveRestTime, and only
            // for Reserve orders.
            get { return (int)GetValue(ReserveRestTimeProperty); }
            set { SetValue(ReserveRestTimeProperty, value); }
        }

        /// <summary>경과 시간</summary>
        public string ElapsedTime
        {
            // The string itself is not drawn. A new value only triggers a redraw from
            // OrderInfo.ElapsedTimeString, and assigning the same string again triggers nothing.
            get { return (string)GetValue(ElapsedTimeProperty); }
            set { SetValue(ElapsedTimeProperty, value); }
        }

        /// <summary>주문 정보</summary>
        public OrderInfo OrderInfo
        {
            // Assigning a different object runs OrderInfoChanged, which rebuilds the entire item.
            // Changing properties of the same OrderInfo in place, or assigning the same reference
            // again, raises no callback. In that case only the option and time properties redraw
            // their own parts.
            get { return (OrderInfo)GetValue(OrderInfoProperty); }
            set { SetValue(OrderInfoProperty, value); }
        }

        /// <summary>COMMAND</summary>
        public ICommand Command
        {
            // Has no change callback. Each click handler reads it at click time; when it is null,
            // the handlers still select this item in Owner but send nothing.
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        #region 의존 변수 이벤트

        /// <summary>조리완료 사용 변경</summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void IsUseCompleteCookChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast succeeds because the callback is registered only on OrderListBoxItem.
            // SetFoodOutButton returns at once when OrderInfo is null, so toggling the option
            // before an order is assigned changes nothing.
            OrderListBoxItem control = d as OrderListBoxItem;
            SetFoodOutButton(control, control.OrderInfo);
        }

        /// <summary>메뉴 사용 변경</summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void IsUseMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // No null check is needed here, because SetOrderMenuContent collapses the menu area
            // itself when OrderInfo is null.
            OrderListBoxItem control = d as OrderListBoxItem;
            SetOrderMenuContent(control);
        }

        /// <summary>VAT 구분 사용 변경</summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void IsManageVatSeparateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The null check is required because SetManageVatSeparateDisplay reads the OrderInfo
            // amounts without checking for null.
            OrderListBoxItem control = d as OrderListBoxItem;
            if (control.OrderInfo != null)
            {
                SetManageVatSeparateDisplay(control);
            }
        }

        /// <summary>업장 주문 변경이력 사용 변경</summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void IsUseManageShopOrderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // SetUseManageShopOrderChange reads OrderInfo.OrderState directly, so it runs only
            // once an order is present. OrderInfoChanged calls it again for every new order.
            OrderListBoxItem control = d as OrderListBoxItem;
            if (control.OrderInfo != null)
            {
                SetUseManageShopOrderChange(control);
            }
        }

        /// <summary>콜센터배차시간표시 사용 변경</summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void IsManageAssignCallShowYnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Rebuilds the state-time popup list and possibly the state label.
            // SetManageAssignCallShowYn decides which orders get relabelled.
            OrderListBoxItem control = d as OrderListBoxItem;
            if (control.OrderInfo != null)
            {
                SetManageAssignCallShowYn(control, control.OrderInfo);
            }
        }

        /// <summary>가게지원금표시 사용 변경</summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void IsManageSupportFundShowYnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // SetManageSupportFundShowYn adds the two fund amounts of OrderInfo without a null
            // check, so the check is done here.
            OrderListBoxItem control = d as OrderListBoxItem;
            if (control.OrderInfo != null)
            {
                SetManageSupportFundShowYn(control);
            }
        }

        /// <summary>CallElapsedTimeProperty</summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void CallElapsedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>ReserveRestTime</summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void ReserveRestTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only Reserve orders redraw here. For other states the time area belongs to
            // SetElapsedTime, or is left empty for cancelled orders, so a countdown tick must not
            // overwrite it.
            OrderListBoxItem control = d as OrderListBoxItem;
            if (control.OrderInfo != null && control.OrderInfo.OrderState == OrderState.Reserve)
            {
                var order = control.OrderInfo;
                SetReserveRestTime(control, order);
            }
        }

        /// <summary>경과 시간 변경</summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void ElapsedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // These are the same states that OrderInfoChanged sends to SetElapsedTime. Reserve and
            // the three cancel states are left out, so an elapsed-time tick cannot overwrite a
            // countdown or a cleared time area.
            OrderListBoxItem control = d as OrderListBoxItem;
            if (control.OrderInfo != null)
            {
                if (control.OrderInfo.OrderState == OrderState.Call
                    || control.OrderInfo.OrderState == OrderState.Complete
                    || control.OrderInfo.OrderState == OrderState.Receive
                    || control.OrderInfo.OrderState == OrderState.FakeCall
                    || control.OrderInfo.OrderState == OrderState.FakeCallReserve
                    || control.OrderInfo.OrderState == OrderState.FakeCallRider
                    || control.OrderInfo.OrderState == OrderState.PickUp
                    || control.OrderInfo.OrderState == OrderState.Hold
                    || control.OrderInfo.OrderState == OrderState.Self
                    || control.OrderInfo.OrderState == OrderState.SelfComplete
                    || control.OrderInfo.OrderState == OrderState.Takeout
                    || control.OrderInfo.OrderState == OrderState.TakeoutComplete
                    || control.OrderInfo.OrderState == OrderState.Wait)
                {
                    SetElapsedTime(control, control.OrderInfo);
                }
            }
        }

        /// <summary>OrderInfo 변경</summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OrderInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null OrderInfo returns before any part is touched. Every element then keeps what
            // the previous order left in it.
            OrderListBoxItem control = d as OrderListBoxItem;

            var order = control.OrderInfo;
            if (order == null)
            {
                return;
            }

            // Forces a synchronous layout pass on the control before its named parts are
            // rewritten.
            control.UpdateLayout();

            // Each group of states gets its own header background. Any state not listed falls back
            // to a transparent header, so nothing is left from a previous order.
            switch (order.OrderState)
            {
                case OrderState.Call:
                    // BrushConverter parses the hex string into a new brush on every call. The
                    // same pattern is used for every color in this file.
                    control.bdTopContent.Background = (Brush)new BrushConverter().ConvertFrom("#d8edfe");
                    break;
                case OrderState.Cancel:
                case OrderState.SelfCancel:
                case OrderState.TakeoutCancel:
                    control.bdTopContent.Background = (Brush)new BrushConverter().ConvertFrom("#DBDBDB");
                    break;
                case OrderState.Complete:
                case OrderState.SelfComplete:
                case OrderState.TakeoutComplete:
                    control.bdTopContent.Background = (Brush)new BrushConverter().ConvertFrom("#e0fef5");
                    break;
                case OrderState.Receive:
                case OrderState.FakeCall:
                case OrderState.FakeCallReserve:
                case OrderState.FakeCallRider:
                case OrderState.Hold:
                    control.bdTopContent.Background = (Brush)new BrushConverter().ConvertFrom("#fef6c4");
                    break;
                case OrderState.PickUp:
                    control.bdTopContent.Background = (Brush)new BrushConverter().ConvertFrom("#efe9fe");
                    break;
                case OrderState.Reserve:
                case OrderState.Takeout:
                case OrderState.Wait:
                    control.bdTopContent.Background = (Brush)new BrushConverter().ConvertFrom("#FFFFFF");
                    break;
                case OrderState.Self:
                    control.bdTopContent.Background = (Brush)new BrushConverter().ConvertFrom("#fee2c7");
                    break;
                default:
                    control.bdTopContent.Background = Brushes.Transparent;
                    break;
            }

            // Quick orders hide the route label entirely. For other work types, any OrderRoute not
            // listed below shows the catch-all "기타" text.
            if (order.OrderWorkType == OrderWorkType.Quick)
            {
                control.txtOrderRoute.Visibility = Visibility.Collapsed;
            }
            else
            {
                control.txtOrderRoute.Visibility = Visibility.Visible;
                switch (order.OrderRoute)
                {
                    case OrderRoute.Baemin: control.txtOrderRoute.Text = "배민"; break;
                    case OrderRoute.Yogiyo: control.txtOrderRoute.Text = "요기요"; break;
                    default: control.txtOrderRoute.Text = "기타"; break;
                }
            }

            // Both texts are cleared first. A state outside the switch then shows empty texts
            // instead of the previous order's state and time.
            control.txtOrderState.Text = string.Empty;
            control.txtStateTime.Text = string.Empty;
            switch (order.OrderState)
            {
                // Each state shows the timestamp that belongs to it, formatted as (HH:mm); for
                // example, a call at 14:05:33 prints "(14:05)". Reserve, Self and Takeout all show
                // OrderRegDatetime.
                case OrderState.Call: control.txtOrderState.Text = "배차"; control.txtStateTime.Text = string.Format("({0:HH:mm})", order.OrderCallDatetime); break;
                case OrderState.Cancel:
                case OrderState.SelfCancel:
                case OrderState.TakeoutCancel: control.txtOrderState.Text = "취소"; control.txtStateTime.Text = string.Format("({0:HH:mm})", order.OrderCancelDatetime); break;
                case OrderState.Complete:
                case OrderState.SelfComplete:
                case OrderState.TakeoutComplete: control.txtOrderState.Text = "완료"; control.txtStateTime.Text = string.Format("({0:HH:mm})", order.OrderCompleteDatetime); break;
                case OrderState.Receive:
                case OrderState.FakeCall:
                case OrderState.FakeCallReserve:
                case OrderState.FakeCallRider:
                case OrderState.Hold: control.txtOrderState.Text = "접수"; control.txtStateTime.Text = string.Format("({0:HH:mm})", order.OrderReceiveDatetime); break;
                case OrderState.PickUp: control.txtOrderState.Text = "픽업"; control.txtStateTime.Text = string.Format("({0:HH:mm})", order.OrderPickupDatetime); break;
                case OrderState.Reserve: control.txtOrderState.Text = "예약"; control.txtStateTime.Text = string.Format("({0:HH:mm})", order.OrderRegDatetime); break;
                case OrderState.Self: control.txtOrderState.Text = "자체"; control.txtStateTime.Text = string.Format("({0:HH:mm})", order.OrderRegDatetime); break;
                case OrderState.Takeout: control.txtOrderState.Text = "포장"; control.txtStateTime.Text = string.Format("({0:HH:mm})", order.OrderRegDatetime); break;
                case OrderState.Wait: control.txtOrderState.Text = "대기"; control.txtStateTime.Text = string.Format("({0:HH:mm})", order.OrderWaitDatetime); break;
                default: break;
            }

            // Must run after the label switch above, because it can replace txtOrderState.Text
            // with "강제배차". If it ran earlier, the switch would overwrite that replacement.
            SetManageAssignCallShowYn(control, order);

            // Fills gdTimeContentArea: cancelled orders get an empty area, Reserve gets a
            // countdown, and the other listed states get the elapsed time. A state not listed
            // keeps whatever the area already held.
            switch (order.OrderState)
            {
                case OrderState.Cancel:
                case OrderState.SelfCancel:
                case OrderState.TakeoutCancel:
                    control.gdTimeContentArea.Children.Clear();
                    break;
                case OrderState.Reserve:
                    SetReserveRestTime(control, order);
                    break;
                case OrderState.Call:
                case OrderState.Complete:
                case OrderState.Receive:
                case OrderState.FakeCall:
                case OrderState.FakeCallReserve:
                case OrderState.FakeCallRider:
                case OrderState.PickUp:
                case OrderState.Hold:
                case OrderState.Self:
                case OrderState.SelfComplete:
                case OrderState.Takeout:
                case OrderState.TakeoutComplete:
                case OrderState.Wait:
                    SetElapsedTime(control, order);
                    break;
            }

            // The width is reset to 238 on every rebuild because the Quick branch narrows it to
            // 195 while the destination badge is shown. Without this reset, a later non-Quick
            // order on the same control would stay narrow.
            control.txtOrderDestinationTelNo.Text = order.OrderDestinationTelNo.ToTelString();
            control.txtOrderDestinationJibunAddress.Width = 238;

            if (order.OrderWorkType == OrderWorkType.Quick)
            {
                control.txtOrderDestinationJibunAddress.Width = 195;
                control.spQuickAddressArea.Visibility = Visibility.Visible;
                control.bdQuickDestinationBadge.Visibility = Visibility.Visible;

                // Setting Text to empty removes the existing inlines before new runs are appended.
                // Without it, the runs of earlier orders would pile up.
                control.txtShopAddress.Text = string.Empty;
                // Builds "[departure name] address sub-address", with only the bracketed name in
                // bold.
                control.txtShopAddress.Inlines.Add(new System.Windows.Documents.Run("[" + order.ShopDepartureName + "] ") { FontWeight = FontWeights.Bold });
                control.txtShopAddress.Inlines.Add(new System.Windows.Documents.Run(order.ShowShopAddress + " "));
                control.txtShopAddress.Inlines.Add(new System.Windows.Documents.Run(order.ShopAddressSub));
                control.txtShopTelNo.Text = order.ShopTelNo.ToTelString();

                control.txtOrderDestinationJibunAddress.Text = string.Empty;
                // The destination is built the same way as the shop line, followed by the
                // distance. For example, an OrderDestinationChangeDistance of 350 ends the text
                // with "(350m)".
                control.txtOrderDestinationJibunAddress.Inlines.Add(new System.Windows.Documents.Run("[" + order.OrderDestinationName + "] ") { FontWeight = FontWeights.Bold });
                control.txtOrderDestinationJibunAddress.Inlines.Add(new System.Windows.Documents.Run(order.ShowAddress + " "));
                control.txtOrderDestinationJibunAddress.Inlines.Add(new System.Windows.Documents.Run(order.OrderDestinationJibunAddressSub + " "));
                control.txtOrderDestinationJibunAddress.Inlines.Add(new System.Windows.Documents.Run(string.Format("({0}m)", order.OrderDestinationChangeDistance)));
            }
            else
            {
                control.spQuickAddressArea.Visibility = Visibility.Collapsed;
                control.bdQuickDestinationBadge.Visibility = Visibility.Collapsed;

                // When the work type is Quick or the address is empty, the destination text is not
                // rewritten and keeps whatever it held before.
                if (order.OrderWorkType != OrderWorkType.Quick && string.IsNullOrEmpty(order.ShowAddress) == false)
                {
                    // Assigning Text here also replaces any bold runs left behind by an earlier
                    // Quick order shown on this control.
                    control.txtOrderDestinationJibunAddress.Text = string.Format("{0} {1} {2}", order.ShowAddress, order.OrderDestinationJibunAddressSub, string.Format("({0}m)", order.OrderDestinationChangeDistance));
                }
            }

            control.txtOrderIdx.Text = order.ShowOrderIdx;
            // There is no default branch, so a payment type not listed keeps the text from the
            // previous order.
            switch (order.OrderFoodPaymentType)
            {
                case OrderFoodPaymentType.Cash: control.txtOrderFoodPaymentType02.Text = "현금"; break;
                case OrderFoodPaymentType.Card: control.txtOrderFoodPaymentType02.Text = "카드"; break;
                case OrderFoodPaymentType.Advance: control.txtOrderFoodPaymentType02.Text = "선결제"; break;
                case OrderFoodPaymentType.Variety: control.txtOrderFoodPaymentType02.Text = "분할결제"; break;
            }

            // The format sections are positive;negative;zero. For example, 12500 gives "12,500"
            // and 0 gives "0". The negative section has no minus sign, so -3000 prints as "3,000".
            control.txtOrderOrderFoodCost.Text = order.OrderFoodCost.ToString("###,###;###,###;0");

            // Self and Takeout states hide the delivery charge and VAT areas.
            // SetManageVatSeparateDisplay runs later and sets spOrderVatArea again, so for these
            // states the VAT area ends up visible whenever the VAT option is on.
            switch (order.OrderState)
            {
                case OrderState.Self:
                case OrderState.SelfCancel:
                case OrderState.SelfComplete:
                case OrderState.Takeout:
                case OrderState.TakeoutCancel:
                case OrderState.TakeoutComplete:
                    control.spOrderDeliveryChargeArea.Visibility = Visibility.Collapsed;
                    control.spOrderVatArea.Visibility = Visibility.Collapsed;
                    break;
                default:
                    control.spOrderDeliveryChargeArea.Visibility = Visibility.Visible;
                    control.spOrderVatArea.Visibility = Visibility.Visible;
                    break;
            }

            // These three helpers read the current option properties. The rebuilt item therefore
            // reflects both the new order and the options that were set earlier.
            SetOrderMenuContent(control);

            SetManageVatSeparateDisplay(control);

            SetManageSupportFundShowYn(control);

            // A non-empty memo is shown in the dark text color. An empty or null memo shows the
            // grey "배달메모 없음" placeholder instead.
            if (string.IsNullOrEmpty(order.OrderDeliveryMemo) == false)
            {
                control.txtOrderDeliveryMemo01.Foreground = (Brush)new BrushConverter().ConvertFrom("#2c3346");
                control.txtOrderDeliveryMemo01.Text = order.OrderDeliveryMemo;
            }
            else
            {
                control.txtOrderDeliveryMemo01.Foreground = (Brush)new BrushConverter().ConvertFrom("#b8b7b7");
                control.txtOrderDeliveryMemo01.Text = "배달메모 없음";
            }

            // Resets the action button to a grey background, black text and visible state on every
            // rebuild. The Call, Cancel, Receive and Takeout branches rely on these defaults,
            // because they never set colors themselves.
            control.btnOrderAction.Content = string.Empty;
            control.btnOrderAction.Background = (Brush)new BrushConverter().ConvertFrom("#ededed");
            control.btnOrderAction.Foreground = (Brush)new BrushConverter().ConvertFrom("#000000");
            control.btnOrderAction.Visibility = Visibility.Visible;
            // The group button area starts hidden and is shown again only by the grouped Wait
            // branch below.
            control.gdGroupOrderButtonArea.Visibility = Visibility.Collapsed;

            // A new TextBlock is created on each rebuild, because a WPF element can have only one
            // parent and the previous one may still be the button's content.
            TextBlock tb = new TextBlock();
            tb.HorizontalAlignment = HorizontalAlignment.Center;

            switch (order.OrderState)
            {
                // Rider layout: the name takes the remaining width in a star column and is trimmed
                // with an ellipsis. The phone number sits in an auto-sized column, and the icon
                // sits in a fixed 19-pixel column, so a long name shrinks before the phone number
                // does.
                case OrderState.Call:
                case OrderState.Complete:
                case OrderState.PickUp:
                    {
                        TextBlock tb1 = new TextBlock();
                        tb1.HorizontalAlignment = HorizontalAlignment.Left;
                        tb1.VerticalAlignment = VerticalAlignment.Center;
                        tb1.Text = order.RiderName;
                        tb1.TextTrimming = TextTrimming.CharacterEllipsis;
                        Grid.SetColumn(tb1, 0);

                        TextBlock tb2 = new TextBlock();
                        tb2.VerticalAlignment = VerticalAlignment.Center;
                        tb2.Text = order.RiderTelNo.ToTelString();
                        Grid.SetColumn(tb2, 1);
                        tb2.Foreground = (Brush)new BrushConverter().ConvertFrom("#4284f4");
                        tb2.Margin = new System.Windows.Thickness(0, 0, 2, 0);

                        Grid gd = new Grid();
                        gd.Margin = new Thickness(2, 0, 2, 0);
                        gd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                        gd.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                        gd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(19) });
                        gd.Children.Add(tb1);
                        gd.Children.Add(tb2);

                        Image img = new Image();
                        img.Width = 19;
                        // The pack URI loads the icon from the QualaTix.Common assembly resources.
                        // A new BitmapImage is created on each rebuild.
                        img.Source = new BitmapImage(new Uri("pack://application:,,,/QualaTix.Common;component/Resources/icon_message03.png"));
                        Grid.SetColumn(img, 2);
                        gd.Children.Add(img);

                        // Stretch alignment lets the grid fill the whole button, which is what
                        // gives the star column its width.
                        control.btnOrderAction.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        control.btnOrderAction.VerticalContentAlignment = VerticalAlignment.Stretch;
                        control.btnOrderAction.IsEnabled = true;
                        control.btnOrderAction.Content = gd;
                        // The command type stored here is what btnOrderAction_Click sends. It is
                        // not changed by the default branch or by the grouped Wait branch,
                        // so it keeps its previous value there.
                        control.OrderReceiveListCommandType = OrderReceiveListCommandType.Rider;
                    }

                    break;
                // Cancelled states and the Self and Takeout completed states offer re-receiving.
                // Plain Complete is handled by the rider branch above instead.
                case OrderState.Cancel:
                case OrderState.SelfCancel:
                case OrderState.SelfComplete:
                case OrderState.TakeoutCancel:
                case OrderState.TakeoutComplete:
                    {
                        tb.Text = "재접수하기";

                        control.btnOrderAction.Content = tb;
                        control.btnOrderAction.VerticalContentAlignment = VerticalAlignment.Center;
                        control.btnOrderAction.IsEnabled = true;
                        control.OrderReceiveListCommandType = OrderReceiveListCommandType.ReReceive;
                    }

                    break;
                // Received, fake-call and held orders offer cancelling, using the default grey
                // button.
                case OrderState.Receive:
                case OrderState.FakeCall:
                case OrderState.FakeCallReserve:
                case OrderState.FakeCallRider:
                case OrderState.Hold:
                    {
                        tb.Text = "취소하기";

                        control.btnOrderAction.Content = tb;
                        control.btnOrderAction.VerticalContentAlignment = VerticalAlignment.Center;
                        control.btnOrderAction.IsEnabled = true;
                        control.OrderReceiveListCommandType = OrderReceiveListCommandType.Cancel;
                    }

                    break;
                // Reserve orders get a highlighted blue receive button, which sends the Receive
                // command type.
                case OrderState.Reserve:
                    {
                        tb.Text = "접수하기";

                        control.btnOrderAction.Background = (Brush)new BrushConverter().ConvertFrom("#4284f4");
                        control.btnOrderAction.Foreground = (Brush)new BrushConverter().ConvertFrom("#ffffff");
                        control.btnOrderAction.Content = tb;
                        control.btnOrderAction.IsEnabled = true;
                        control.OrderReceiveListCommandType = OrderReceiveListCommandType.Receive;
                    }

                    break;
                // Self and Takeout both show "완료하기". Self gets the highlighted colors while
                // Takeout keeps the grey defaults, and each sends its own command type.
                case OrderState.Self:
                    {
                        tb.Text = "완료하기";

                        control.btnOrderAction.Background = (Brush)new BrushConverter().ConvertFrom("#4284f4");
                        control.btnOrderAction.Foreground = (Brush)new BrushConverter().ConvertFrom("#ffffff");
                        control.btnOrderAction.Content = tb;
                        control.btnOrderAction.IsEnabled = true;
                        control.OrderReceiveListCommandType = OrderReceiveListCommandType.SelfComplete;
                    }

                    break;
                case OrderState.Takeout:
                    {
                        tb.Text = "완료하기";

                        control.btnOrderAction.Content = tb;
                        control.btnOrderAction.IsEnabled = true;
                        control.OrderReceiveListCommandType = OrderReceiveListCommandType.TakeoutComplete;
                    }

                    break;
                // A Wait order that belongs to a group swaps the single button for the group
                // button. That button always sends GroupOrderReceive, whatever the stored command
                // type is.
                case OrderState.Wait:
                    {
                        if (string.IsNullOrEmpty(order.GroupName) == false)
                        {
                            control.btnOrderAction.Visibility = Visibility.Collapsed;
                            control.gdGroupOrderButtonArea.Visibility = Visibility.Visible;
                            // GroupColor is passed straight to BrushConverter, so it has to be a
                            // color string the converter can parse. A GroupName of "A" shows "A코스
                            // 묶음".
                            control.btnGroupOrderAction.Background = (Brush)new BrushConverter().ConvertFrom(order.GroupColor);
                            control.btnGroupOrderAction.Content = string.Format("{0}코스 묶음", order.GroupName);
                        }
                        else
                        {
                            tb.Text = "접수하기";

                            control.btnOrderAction.Content = tb;
                            control.btnOrderAction.Background = (Brush)new BrushConverter().ConvertFrom("#4284f4");
                            control.btnOrderAction.Foreground = (Brush)new BrushConverter().ConvertFrom("#FFFFFF");
                            control.btnOrderAction.IsEnabled = true;
                            control.OrderReceiveListCommandType = OrderReceiveListCommandType.Receive;
                        }
                    }

                    break;
                // Any other state leaves a disabled button with no content.
                default:
                    {
                        control.btnOrderAction.IsEnabled = false;
                        control.btnOrderAction.Content = string.Empty;
                    }

                    break;
            }

            if (order.OrderState == OrderState.Call)
            {
                control.txtOrderCallCancelText.Visibility = Visibility.Visible;
                control.cbCallOrderAction.Visibility = Visibility.Visible;
                control.cbCallOrderAction.IsEnabled = true;
                // In Call only the call combo box is made visible. cbOrderAction gets its
                // items here but keeps its current visibility.
                control.cbOrderAction.ItemsSource = order.OrderListActionComboBoxItems;
            }
            else
            {
                // States that offer extra actions show cbOrderAction with the order's action
                // items. Here txtOrderCallCancelText and cbCallOrderAction are not touched;
                // SetUseManageShopOrderChange collapses them later for every state except Call.
                // All remaining states collapse all four controls.
                switch (order.OrderState)
                {
                    case OrderState.Reserve:
                    case OrderState.Self:
                    case OrderState.SelfComplete:
                    case OrderState.Takeout:
                    case OrderState.TakeoutComplete:
                    case OrderState.Wait:
                        control.txtComboBoxPlusText.Visibility = Visibility.Visible;
                        control.cbOrderAction.Visibility = Visibility.Visible;
                        control.cbOrderAction.IsEnabled = true;
                        control.cbOrderAction.ItemsSource = order.OrderListActionComboBoxItems;
                        break;
                    default:
                        control.txtOrderCallCancelText.Visibility = Visibility.Collapsed;
                        control.txtComboBoxPlusText.Visibility = Visibility.Collapsed;
                        control.cbCallOrderAction.Visibility = Visibility.Collapsed;
                        control.cbOrderAction.Visibility = Visibility.Collapsed;
                        break;
                }
            }

            // The two calls after this point run after the combo-box block.
            // SetUseManageShopOrderChange decides the final visibility of cbCallOrderAction and
            // its "취소" overlay, which overrides what the Call branch above set.
            SetFoodOutButton(control, order);

            SetUseManageShopOrderChange(control);

            // A completed order with an unpaid food cost above zero gets a red border 3 units
            // thick. Every other case resets to the thin grey border, so a reused control drops
            // the warning.
            if (order.OrderState == OrderState.Complete && 0 < order.UnpaidOrderFoodCost)
            {
                control.bdItemBorder.BorderBrush = (Brush)new BrushConverter().ConvertFrom("#FF0000");
                control.bdItemBorder.BorderThickness = new Thickness(3);
            }
            else
            {
                control.bdItemBorder.BorderBrush = (Brush)new BrushConverter().ConvertFrom("#999999");
                control.bdItemBorder.BorderThickness = new Thickness(1);
            }

            // During Wait the group name already appears on the group button, so the
            // separate label is hidden.
            if (order.OrderState == OrderState.Wait || string.IsNullOrEmpty(order.GroupName) == true)
            {
                control.txtOrderGroupName.Visibility = Visibility.Collapsed;
            }
            else
            {
                control.txtOrderGroupName.Visibility = Visibility.Visible;
                // The label uses the group's color and shows, for example, "A코스" for GroupName
                // "A"; GroupColor has to be parseable by BrushConverter.
                control.txtOrderGroupName.Background = (Brush)new BrushConverter().ConvertFrom(order.GroupColor);
                control.txtOrderGroupName.Text = string.Format("{0}코스", order.GroupName);
            }
        }

        /// <summary>
        /// 푸드아웃 버튼 상태 설정
        /// </summary>
        /// <param name="control">OrderListBoxItem</param>
        /// <param name="orderInfo">OrderInfo</param>
        private static void SetFoodOutButton(OrderListBoxItem control, OrderInfo orderInfo)
        {
            // A null order leaves both food-out buttons as they are.
            if (orderInfo == null)
            {
                return;
            }

            // For Quick orders only the cancel button is hidden. btnFoodOut keeps its current
            // visibility.
            if(orderInfo.OrderWorkType == OrderWorkType.Quick)
            {
                control.btnFoodOutCancel.Visibility = Visibility.Collapsed;
                return;
            }

            // Only states before pickup can have the cooking flag toggled. Every other state hides
            // both buttons and stops here.
            switch (orderInfo.OrderState)
            {
                case OrderState.Call:
                case OrderState.Receive:
                case OrderState.FakeCall:
                case OrderState.FakeCallReserve:
                case OrderState.FakeCallRider:
                case OrderState.Hold:
                    break;
                default:
                    control.btnFoodOut.Visibility = Visibility.Collapsed;
                    control.btnFoodOutCancel.Visibility = Visibility.Collapsed;
                    return;
            }

            // With the option off, the method returns without changing either button, so they keep
            // the visibility set by the XAML or by an earlier call.
            if(control.IsUseCompleteCook == false)
            {
                return;
            }

            // Both callers pass control.OrderInfo as orderInfo, so this reads the same order.
            // Exactly one of the two buttons ends up visible: cancel once cooking is marked done,
            // food-out otherwise.
            if (control.OrderInfo.IsOrderManageCompleteCooK == true)
            {
                control.btnFoodOut.Visibility = Visibility.Collapsed;
                control.btnFoodOutCancel.Visibility = Visibility.Visible;
                return;
            }
            else
            {
                control.btnFoodOut.Visibility = Visibility.Visible;
                control.btnFoodOutCancel.Visibility = Visibility.Collapsed;
                return;
            }
        }

        /// <summary>
        /// 주문 메뉴 내용 설정
        /// </summary>
        /// <param name="control">OrderListBoxItem</param>
        private static void SetOrderMenuContent(OrderListBoxItem control)
        {
            if (control.OrderInfo == null)
            {
                control.spOrderMenuContentArea.Visibility = Visibility.Collapsed;
                return;
            }

            // The menu is shown when the menu option is on or when the order has a link method
            // other than Direct.
            if (control.IsUseMenu == false && control.OrderInfo.OrderLinkMethod == OrderLinkMethod.Direct)
            {
                control.spOrderMenuContentArea.Visibility = Visibility.Collapsed;
                return;
            }

            // Reached when the option is on or the link method is not Direct. The null check on
            // the next line can never fail here, because a null order already returned above.
            control.spOrderMenuContentArea.Visibility = Visibility.Visible;
            control.txtOrderMenuContent.Text = control.OrderInfo != null ? control.OrderInfo.OrderMenuContent : string.Empty;
        }

        /// <summary>
        /// VAT별도표시 설정
        /// </summary>
        /// <param name="control">OrderListBoxItem</param>
        private static void SetManageVatSeparateDisplay(OrderListBoxItem control)
        {
            // Callers make sure OrderInfo is not null before calling, because both branches read
            // its amounts.
            if (control.IsManageVatSeparateDisplay == true)
            {
                // When VAT is shown separately, the delivery field shows the charge without VAT.
                // The VAT figure uses the same positive;negative;zero format as the other amounts.
                control.txtOrderDeliveryCharge.Text = control.OrderInfo.DeliveryCharge.ToString("###,###;###,###;0");
                control.spOrderVatArea.Visibility = Visibility.Visible;
                control.txtOrderVatTitle.Visibility = Visibility.Visible;
                control.txtOrderVat.Visibility = Visibility.Visible;
                control.txtOrderVat.Text = control.OrderInfo.OrderVat.ToString("###,###;###,###;0");
            }
            else
            {
                // Without the separate display, the combined TotalDeliveryCharge is shown and all
                // three VAT elements are collapsed.
                control.txtOrderDeliveryCharge.Text = control.OrderInfo.TotalDeliveryCharge.ToString("###,###;###,###;0");
                control.spOrderVatArea.Visibility = Visibility.Collapsed;
                control.txtOrderVatTitle.Visibility = Visibility.Collapsed;
                control.txtOrderVat.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 가게 주문 변경이력 설정
        /// </summary>
        /// <param name="control">OrderListBoxItem</param>
        private static void SetUseManageShopOrderChange(OrderListBoxItem control)
        {
            // The call-cancel drop-down is available only for Call orders, and only when shop
            // order-change management is on.
            if (control.OrderInfo.OrderState == OrderState.Call && control.IsUseManageShopOrderChange == true)
            {
                // Rebinds the items on every call, so the popup always lists the current order's
                // actions.
                control.cbCallOrderAction.ItemsSource = control.OrderInfo.OrderListActionComboBoxItems;
                control.txtOrderCallCancelText.Visibility = Visibility.Visible;
                control.cbCallOrderAction.Visibility = Visibility.Visible;
                control.cbCallOrderAction.IsEnabled = true;
            }
            else
            {
                // This else branch is the final word on both call-cancel elements for every
                // non-Call order and whenever the option is off.
                control.txtOrderCallCancelText.Visibility = Visibility.Collapsed;
                control.cbCallOrderAction.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 콜센터배차시간표시 설정
        /// </summary>
        /// <param name="control">OrderListBoxItem</param>
        /// <param name="orderInfo">OrderInfo</param>
        private static void SetManageAssignCallShowYn(OrderListBoxItem control, OrderInfo orderInfo)
        {
            // orderInfo is read without a null check, so callers must pass a non-null order. Both
            // callers in this file check or guarantee that.
            bool needAssignNum = false;

            // A new list is built on every call, with its capacity preset to the source count.
            // Assigning a new instance to ItemsSource is what makes the popup refresh.
            List<string> stringList = new List<string>(orderInfo.OrderStateTimeList.Count);

            // The "배차" entries are relabelled only when the order is Call, the display option
            // is on, and OrderAssignCallYn is false. Otherwise the popup list is copied unchanged.
            if (orderInfo.OrderState == OrderState.Call && control.IsManageAssignCallShowYn == true && orderInfo.OrderAssignCallYn == false)
            {
                needAssignNum = true;
            }

            if (needAssignNum == false)
            {
                // Without relabelling, the entries are copied one for one in their original order.
                foreach (var timeItem in orderInfo.OrderStateTimeList)
                {
                    stringList.Add(timeItem);
                }
            }
            else
            {
                foreach (var timeItem in orderInfo.OrderStateTimeList)
                {
                    // String.Replace changes every occurrence of "배차" within the entry. Entries
                    // without it are copied unchanged, so the list keeps its length and order.
                    if (timeItem.Contains("배차"))
                    {
                        stringList.Add(timeItem.Replace("배차", "강제배차"));
                    }
                    else
                    {
                        stringList.Add(timeItem);
                    }
                }

                // Overrides the "배차" label that OrderInfoChanged set just before this call.
                control.txtOrderState.Text = "강제배차";
            }

            control.lbOrderStateTime.ItemsSource = stringList;
        }

        /// <summary>
        /// 가게지원금표시 설정
        /// </summary>
        /// <param name="control">OrderListBoxItem</param>
        private static void SetManageSupportFundShowYn(OrderListBoxItem control)
        {
            if (control.IsManageSupportFundShowYn == false)
            {
                control.txtOrderSupportFundTitle.Visibility = Visibility.Collapsed;
                control.txtOrderSupportFund.Visibility = Visibility.Collapsed;
                return;
            }

            control.txtOrderSupportFundTitle.Visibility = Visibility.Visible;
            // Shows the amount only when the two funds add up to more than zero; for example, 1000
            // and 0 show CombineSupportFundString. When both are 0 the amount is collapsed but the
            // title stays visible.
            if (0 < control.OrderInfo.OrderShopSupportFund + control.OrderInfo.OrderCompanySupportFund)
            {
                control.txtOrderSupportFund.Visibility = Visibility.Visible;
                control.txtOrderSupportFund.Text = control.OrderInfo.CombineSupportFundString;
            }
            else
            {
                control.txtOrderSupportFund.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 경과 시간 설정
        /// </summary>
        /// <param name="control">OrderListBoxItem</param>
        /// <param name="orderInfo">OrderInfo</param>
        private static void SetElapsedTime(OrderListBoxItem control, OrderInfo orderInfo)
        {
            // Clears the area first so repeated ticks replace the old text instead of stacking new
            // TextBlocks.
            control.gdTimeContentArea.Children.Clear();

            int firstNumber;
            string[] numArr;
            // The regex keeps only digits and minus signs, and that number is removed from the
            // text. For "15분 경과" the regex yields "15", the remainder "분 경과" is split on spaces
            // into "분" and "경과", and the number becomes the large figure.
            if (int.TryParse(Regex.Replace(orderInfo.ElapsedTimeString, "[^-0-9]", ""), out firstNumber) == true)
            {
                numArr = orderInfo.ElapsedTimeString.Replace(firstNumber.ToString(), "").Split(' ');
            }
            else
            {
                // When parsing fails, firstNumber becomes 0 and the text is split the same way.
                firstNumber = 0;
                numArr = orderInfo.ElapsedTimeString.Replace(firstNumber.ToString(), "").Split(' ');
            }

            TextBlock tb = new TextBlock();
            tb.TextAlignment = TextAlignment.Center;
            // Completed states always show the number, even when it is 0 or negative.
            if (orderInfo.OrderState == OrderState.Complete ||
                orderInfo.OrderState == OrderState.SelfComplete ||
                orderInfo.OrderState == OrderState.TakeoutComplete
                )
            {
                tb.Inlines.Add(new Run(firstNumber.ToString()) { FontSize = 22, FontWeight = FontWeights.Bold, });
            }
            else if (firstNumber > 0)
            {
                tb.Inlines.Add(new Run(firstNumber.ToString()) { FontSize = 22, FontWeight = FontWeights.Bold, });
            }
            else if (OrderInfo.IsUseElapseTime == false && firstNumber < 0)
            {
                tb.Inlines.Add(new Run(firstNumber.ToString()) { FontSize = 22, FontWeight = FontWeights.Bold, Foreground = (Brush) new BrushConverter().ConvertFrom("#980000") });
            }

            // Pieces are appended in their original order, and empty strings from double spaces
            // become empty runs.
            for (int i = 0; i < numArr.Length; i++)
            {
                string strNumText = numArr[i];
                if (strNumText == "경과")
                {
                    // The "경과" piece starts a new line, in bold blue. With the example above, the
                    // output is "15" (large), then "분", then "경과" on the next line.
                    tb.Inlines.Add(new Run("\r\n" + strNumText) { FontWeight = FontWeights.Bold, Foreground = (Brush)new BrushConverter().ConvertFrom("#4284f4") });
                }
                else
                {
                    tb.Inlines.Add(new Run(strNumText));
                }
            }

            // A fixed 12-unit block line height keeps the two stacked lines compact inside the
            // time area.
            tb.LineHeight = 12;
            tb.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            control.gdTimeContentArea.Children.Add(tb);
        }

        /// <summary>
        /// 예약 남은 시간 설정
        /// </summary>
        /// <param name="control">OrderListBoxItem</param>
        /// <param name="orderInfo">OrderInfo</param>
        private static void SetReserveRestTime(OrderListBoxItem control, OrderInfo orderInfo)
        {
            // Each call replaces the countdown instead of adding a second one.
            control.gdTimeContentArea.Children.Clear();

            TextBlock tb = new TextBlock();
            tb.TextAlignment = TextAlignment.Center;
            // Up to 120 the value is shown as is with "분 후"; for example, 45 gives "45" and "분 후 /
            // 접수예정". Zero or negative adds no runs, so the area holds an empty TextBlock.
            if (orderInfo.ReserveRestTime <= 120)
            {
                if (orderInfo.ReserveRestTime > 0)
                {
                    tb.Inlines.Add(new Run(orderInfo.ReserveRestTime.ToString()) { FontSize = 22, FontWeight = FontWeights.Bold });
                    tb.Inlines.Add(new Run("분 후\r\n접수예정"));
                }
            }
            else
            {
                // Above 120 the value is divided by 60 with integer division, so 150 shows "2"
                // with "시간 후".
                tb.Inlines.Add(new Run((orderInfo.ReserveRestTime / 60).ToString()) { FontSize = 22, FontWeight = FontWeights.Bold });
                tb.Inlines.Add(new Run("시간 후\r\n접수예정"));
            }


            control.gdTimeContentArea.Children.Add(tb);
        }
        #endregion

        #region 주문 리스트 아이템 이벤트

        /// <summary>주문 처리 드롭다운 이벤트</summary>
        public event OrderActionDropDownEventHandler OrderActionDropDownEvent;

        /// <summary>이 아이템을 담고 있는 ListBox</summary>
        public ListBox Owner { get; private set; }

        /// <summary>OrderReceiveListCommandType</summary>
        private OrderReceiveListCommandType OrderReceiveListCommandType;

        /// <summary>OrderListBoxItem</summary>
        public OrderListBoxItem(ListBox owner)
        {
            // InitializeComponent creates the named parts, and it must run before any of them is
            // touched. The owner must not be null, because every click handler sets its
            // SelectedItem.
            this.InitializeComponent();
            this.Owner = owner;
        }

        /// <summary>개별 주문 처리 버튼 클릭</summary>
        /// <param name="sender">event가 발생된 Object</param>
        /// <param name="e">ListBoxItem 선택되었을 때, 넘겨진 RoutedEventArgs</param>
        private void btnOrderAction_Click(object sender, RoutedEventArgs e)
        {
            // Selecting this item's DataContext first keeps the list's selection on the order
            // being acted on. The command type comes from the field that OrderInfoChanged last set
            // for this order's state.
            this.Owner.SelectedItem = this.DataContext;
            Logger.Debug("btnOrderAction_Click, OrderInfo : {0}, Command : {1}", this.OrderInfo, this.Command);

            OrderListCommand cmd = new OrderListCommand();
            cmd.Order = this.OrderInfo;
            cmd.Type = this.OrderReceiveListCommandType;
            if (this.Command != null)
            {
                this.Command.Execute(cmd);
            }
        }

        /// <summary>묶음 주문 처리 버튼 클릭</summary>
        /// <param name="sender">event가 발생된 Object</param>
        /// <param name="e">ListBoxItem 선택되었을 때, 넘겨진 RoutedEventArgs</param>
        private void btnGroupOrderAction_Click(object sender, RoutedEventArgs e)
        {
            // The group button always sends GroupOrderReceive, regardless of the stored command
            // type.
            this.Owner.SelectedItem = this.DataContext;

            OrderListCommand cmd = new OrderListCommand();
            cmd.Order = this.OrderInfo;
            cmd.Type = OrderReceiveListCommandType.GroupOrderReceive;
            Logger.Info("btnGroupOrderAction_Click, Command : {0}, OrderInfo : {1}", this.Command, this.OrderInfo);
            if (this.Command != null)
            {
                this.Command.Execute(cmd);
            }
        }

        /// <summary>푸드아웃 버튼 클릭</summary>
        /// <param name="sender">event가 발생된 Object</param>
        /// <param name="e">ListBoxItem 선택되었을 때, 넘겨진 RoutedEventArgs</param>
        private void btnFoodOut_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other handlers, this one builds the command only when Command exists; the
            // outcome is the same.
            this.Owner.SelectedItem = this.DataContext;
            Logger.Debug("btnFoodOut_Click, OrderInfo : {0}, Command : {1}", this.OrderInfo, this.Command);

            if (this.Command != null)
            {
                OrderListCommand cmd = new OrderListCommand();
                cmd.Order = this.OrderInfo;
                cmd.Type = OrderReceiveListCommandType.FoodOut;
                this.Command.Execute(cmd);
            }
        }

        /// <summary>푸드아웃 취소 버튼 클릭</summary>
        /// <param name="sender">event가 발생된 Object</param>
        /// <param name="e">ListBoxItem 선택되었을 때, 넘겨진 RoutedEventArgs</param>
        private void btnFoodOutCancel_Click(object sender, RoutedEventArgs e)
        {
            // Sends FoodOutCancel for the order that is currently assigned.
            this.Owner.SelectedItem = this.DataContext;
            Logger.Debug("btnFoodOutCancel_Click, OrderInfo : {0}, Command : {1}", this.OrderInfo, this.Command);

            OrderListCommand cmd = new OrderListCommand();
            cmd.Order = this.OrderInfo;
            cmd.Type = OrderReceiveListCommandType.FoodOutCancel;
            if (this.Command != null)
            {
                this.Command.Execute(cmd);
            }
        }

        /// <summary>주문 드롭다운 변경</summary>
        /// <param name="sender">event가 발생된 Object</param>
        /// <param name="e">ListBoxItem 선택되었을 때, 넘겨진 RoutedEventArgs</param>
        private void cbOrderAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selects this item even when the event was raised by the reset at the end of a
            // previous call.
            this.Owner.SelectedItem = this.DataContext;
            Logger.Debug("cbOrderAction_SelectionChanged, OrderInfo : {0}, Command : {1}", this.OrderInfo, this.Command);

            ComboBox comboBox = sender as ComboBox;

            // Unsubscribes while the selection is cleared below, because clearing it raises
            // SelectionChanged again and would re-enter this handler.
            comboBox.SelectionChanged -= new SelectionChangedEventHandler(cbOrderAction_SelectionChanged);
            OrderListCommand cmd = new OrderListCommand();

            if (comboBox == null)
            {
                return;
            }

            if (this.Command != null)
            {
                // Fires only for a real choice where the selected item and value agree, so a
                // cleared selection sends nothing. The items must be OrderState values, because
                // SelectedItem is cast to OrderState.
                if (comboBox.SelectedItem != null && comboBox.SelectedValue != null && comboBox.SelectedItem.ToString() == comboBox.SelectedValue.ToString())
                {
                    cmd.Order = this.OrderInfo;

                    OrderState state = (OrderState)((ComboBox)sender).SelectedItem;

                    // SetOrderStateToCommandType turns the chosen state into the command type to
                    // send.
                    cmd.SetOrderStateToCommandType(state);

                    this.Command.Execute(cmd);
                }
            }

            // Clearing the selection lets the same action be picked again next time, because
            // selecting an already selected item raises no change.
            comboBox.SelectedValue = null;
            comboBox.SelectedItem = null;
            comboBox.SelectedIndex = -1;
            // Resubscribes so the next real choice reaches this handler again.
            comboBox.SelectionChanged += new SelectionChangedEventHandler(cbOrderAction_SelectionChanged);
        }

        /// <summary>배달상세정보 열기 버튼 클릭</summary>
        /// <param name="sender">event가 발생된 Object</param>
        /// <param name="e">ListBoxItem 선택되었을 때, 넘겨진 RoutedEventArgs</param>
        private void btnZoom_Click(object sender, RoutedEventArgs e)
        {
            // Sends BoxDetail so the receiver can open the detail view for this order.
            this.Owner.SelectedItem = this.DataContext;
            Logger.Debug("btnZoom_Click, OrderInfo : {0}, Command : {1}", this.OrderInfo, this.Command);

            OrderListCommand cmd = new OrderListCommand();
            cmd.Order = this.OrderInfo;
            cmd.Type = OrderReceiveListCommandType.BoxDetail;
            if (this.Command != null)
            {
                this.Command.Execute(cmd);
            }
        }

        /// <summary>OrderListBoxItem MouseDown</summary>
        /// <param name="sender">event가 발생된 Object</param>
        /// <param name="e">ListBoxItem 선택되었을 때, 넘겨진 RoutedEventArgs</param>
        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A mouse-up on the grid sends the same BoxDetail command as the zoom button, after
            // selecting this item.
            this.Owner.SelectedItem = this.DataContext;

            OrderListCommand cmd = new OrderListCommand();
            cmd.Order = this.OrderInfo;
            cmd.Type = OrderReceiveListCommandType.BoxDetail;
            Logger.Debug("btnZoom_Click, OrderInfo : {0}, Command : {1}", this.OrderInfo, this.Command);
            if (this.Command != null)
            {
                this.Command.Execute(cmd);
            }
        }

        /// <summary>주문 접수 버튼 DropDownOpened</summary>
        /// <param name="sender">event가 발생된 Object</param>
        /// <param name="e">ListBoxItem이 펼쳐질 때, 넘겨진 EventArgs</param>
        private void cbOrderAction_DropDownOpened(object sender, EventArgs e)
        {
            // Reports true while the combo box is open; the owner can use it to tell when a
            // drop-down is open.
            if (OrderActionDropDownEvent != null)
            {
                OrderActionDropDownEvent(true);
            }
        }

        /// <summary>주문 접수 버튼 DropDownClosed</summary>
        /// <param name="sender">event가 발생된 Object</param>
        /// <param name="e">ListBoxItem이 펼쳐질 때, 넘겨진 EventArgs</param>
        private void cbOrderAction_DropDownClosed(object sender, EventArgs e)
        {
            if (OrderActionDropDownEvent != null)
            {
                // Reports false when the drop-down closes, which pairs with the true sent on
                // opening.
                OrderActionDropDownEvent(false);
            }
        }
        #endregion
    }
}
