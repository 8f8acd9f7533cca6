/*
 * Renders one order as a row inside a WPF ListBox and turns the row's buttons and combo into
 * commands. Setting OrderInfo runs OrderInfoChanged, which rebuilds texts, colours, visibilities
 * and button content from the order's state, work type, payment and route, calling the same Set*
 * helpers that the shop-setting callbacks use. The boolean setting properties and the time
 * properties each have a change callback that repaints one part of the row against the current
 * OrderInfo, so they have no effect until an order is set. Click handlers first select this row in
 * Owner, then wrap the order in an OrderListCommand and pass it to Command. The main button sends
 * the command type that the last OrderInfoChanged stored.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using QualaTix.Common;
using QualaTix.Models;

namespace QualaTix.CustomControl
{
    public partial class OrderListSimpleItem : UserControl, IDisposable
    {
        /// <summary>
        /// Font sizes for the state labels and their time labels. OrderInfoChanged gives the active
        /// sizes to the step that is current and the other sizes to earlier steps in the finished
        /// and cancelled states.
        /// </summary>
        private const int STATUS_ACTIVE_FONT_SIZE = 16;
        private const int STATUS_NONE_ACTIVE_FONT_SIZE = 12;
        private const int TIME_ACTIVE_FONT_SIZE = 12;
        private const int TIME_NONE_ACTIVE_FONT_SIZE = 11;

        /// <summary>
        /// Colour codes that BrushConverter turns into brushes: two for state label text, one for
        /// the progress track, cancelled rows and the Hold bar, and one for each kind of progress
        /// fill (cancel, base, self, reserve, takeout).
        /// </summary>
        private const string STATUS_ACTIVE_COLOR_CODE = "#000000";
        private const string STATUS_NONE_ACTIVE_COLOR_CODE = "#949494";
        private const string STATUS_PROGRESS_WAIT_COLOR_CODE = "#DBDBDB";
        private const string STATUS_PROGRESS_CANCEL_COLOR_CODE = "#FD451B";
        private const string STATUS_PROGRESS_BASE_COLOR_CODE = "#4284F4";
        private const string STATUS_PROGRESS_SELF_COLOR_CODE = "#FEA800";
        private const string STATUS_PROGRESS_RESERVE_COLOR_CODE = "#7EDABF";
        private const string STATUS_PROGRESS_TAKEOUT_COLOR_CODE = "#A990E9";

        /// <summary>
        /// Shop-setting switches, all defaulting to false. Each change callback repaints only the
        /// part of the row that the setting controls, and does nothing while OrderInfo is null.
        /// </summary>
        public static readonly DependencyProperty IsUseCompleteCookProperty =
            DependencyProperty.Register("IsUseCompleteCook", typeof(bool), typeof(OrderListSimpleItem),
            new PropertyMetadata(false, IsUseCompleteCookChanged));

        public static readonly DependencyProperty IsUseMenuProperty =
           DependencyProperty.Register("IsUseMenu", typeof(bool), typeof(OrderListSimpleItem),
           new PropertyMetadata(false, IsUseMenuChanged));

        public static readonly DependencyProperty IsManageVatSeparateDisplayProperty =
            DependencyProperty.Register("IsManageVatSeparateDisplay", typeof(bool), typeof(OrderListSimpleItem),
            new PropertyMetadata(false, IsManageVatSeparateChanged));

        public static readonly DependencyProperty IsUseManageShopOrderChangeProperty =
            DependencyProperty.Register("IsUseManageShopOrderChange", typeof(bool), typeof(OrderListSimpleItem),
            new PropertyMetadata(false, IsUseManageShopOrderChanged));

        public static readonly DependencyProperty IsManageAssignCallShowYnProperty =
            DependencyProperty.Register("IsManageAssignCallShowYn", typeof(bool), typeof(OrderListSimpleItem),
            new PropertyMetadata(false, IsManageAssignCallShowYnChanged));

        public static readonly DependencyProperty IsManageSupportFundShowYnProperty =
            DependencyProperty.Register("IsManageSupportFundShowYn", typeof(bool), typeof(OrderListSimpleItem),
            new PropertyMetadata(false, IsManageSupportFundShowYnChanged));

        /// <summary>
        /// Time values set from outside. Their callbacks ignore the new value and redraw from the
        /// matching field of OrderInfo, so these properties act only as refresh triggers. WPF runs
        /// a callback only when the value really changes, so setting the same number again does not
        /// redraw.
        /// </summary>
        public static readonly DependencyProperty CallElapsedTimeProperty =
            DependencyProperty.Register("CallElapsedTime", typeof(int), typeof(OrderListSimpleItem),
            new FrameworkPropertyMetadata(0, new PropertyChangedCallback(CallElapsedTimeChanged)));

        public static readonly DependencyProperty PickupDelayTimeProperty =
            DependencyProperty.Register("PickupDelayTime", typeof(int), typeof(OrderListSimpleItem),
            new FrameworkPropertyMetadata(0, new PropertyChangedCallback(PickupDelayTimeChanged)));

        public static readonly DependencyProperty RiderPickupDelayTimeProperty =
            DependencyProperty.Register("RiderPickupDelayTime", typeof(int), typeof(OrderListSimpleItem),
            new FrameworkPropertyMetadata(0, new PropertyChangedCallback(RiderPickupDelayTimeChanged)));

        public static readonly DependencyProperty ReserveRestTimeProperty =
            DependencyProperty.Register("ReserveRestTime", typeof(int), typeof(OrderListSimpleItem),
            new FrameworkPropertyMetadata(0, new PropertyChangedCallback(ReserveRestTimeChanged)));

        /// <summary>
        /// Typed as string with an empty default, but the text it triggers is computed from the
        /// numeric OrderInfo.ElapsedTime; the string itself is never read in this class.
        /// </summary>
        public static readonly DependencyProperty ElapsedTimeProperty =
            DependencyProperty.Register("ElapsedTime", typeof(string), typeof(OrderListSimpleItem),
            new FrameworkPropertyMetadata("", new PropertyChangedCallback(ElapsedTimeChanged)));
        
        /// <summary>
        /// The order shown by this row. Assigning a different instance runs OrderInfoChanged, which
        /// rebuilds the row. Assigning null makes the callback return at once, so the previous
        /// content stays on screen.
        /// </summary>
        public static readonly DependencyProperty OrderInfoProperty =
            DependencyProperty.Register("OrderInfo", typeof(OrderInfo), typeof(OrderListSimpleItem),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OrderInfoChanged)));

        /// <summary>
        /// Receives the OrderListCommand built by the button and combo handlers. When no Command is
        /// set, a click still selects the row and writes a log line but sends nothing.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(OrderListSimpleItem));

        /// <summary>
        /// Command type chosen for btnOrderAction by the last OrderInfoChanged run and read by
        /// btnOrderAction_Click. The grouped-Wait branch leaves it unchanged because that case
        /// shows btnGroupOrderAction, which builds its own type.
        /// </summary>
        private OrderReceiveListCommandType OrderReceiveListCommandType;

        /// <summary>
        /// These CLR wrappers only read and write the dependency values. Bindings and styles call
        /// SetValue directly and skip them, so any logic belongs in the change callbacks, not here.
        /// </summary>
        public bool IsUseCompleteCook
        {
            get => (bool)GetValue(IsUseCompleteCookProperty);
            set => SetValue(IsUseCompleteCookProperty, value);
        }

        public bool IsUseMenu
        {
            get => (bool)GetValue(IsUseMenuProperty);
            set => SetValue(IsUseMenuProperty, value);
        }

        public bool IsManageVatSeparateDisplay
        {
            get => (bool)GetValue(IsManageVatSeparateDisplayProperty);
            set => SetValue(IsManageVatSeparateDisplayProperty, value);
        }

        public bool IsUseManageShopOrderChange
        {
            get => (bool)GetValue(IsUseManageShopOrderChangeProperty);
            set => SetValue(IsUseManageShopOrderChangeProperty, value);
        }

        public bool IsManageAssignCallShowYn
        {
            get => (bool)GetValue(IsManageAssignCallShowYnProperty);
            set => SetValue(IsManageAssignCallShowYnProperty, value);
        }

        public bool IsManageSupportFundShowYn
        {
            get => (bool)GetValue(IsManageSupportFundShowYnProperty);
            set => SetValue(IsManageSupportFundShowYnProperty, value);
        }


        public int CallElapsedTime
        {
            get => (int)GetValue(CallElapsedTimeProperty);
            set => SetValue(CallElapsedTimeProperty, value);
        }

        public int PickupDelayTime
        {
            get => (int)GetValue(PickupDelayTimeProperty);
            set => SetValue(PickupDelayTimeProperty, value);
        }

        public int RiderPickupDelayTime
        {
            get => (int)GetValue(RiderPickupDelayTimeProperty);
            set => SetValue(RiderPickupDelayTimeProperty, value);
        }

        public int ReserveRestTime
        {
            get => (int)GetValue(ReserveRestTimeProperty);
            set => SetValue(ReserveRestTimeProperty, value);
        }

        public string ElapsedTime
        {
            get => (string)GetValue(ElapsedTimeProperty);
            set => SetValue(ElapsedTimeProperty, value);
        }
        
        public OrderInfo OrderInfo
        {
            get => (OrderInfo)GetValue(OrderInfoProperty);
            set => SetValue(OrderInfoProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// ListBox that holds this row, set once by the constructor. Every click handler assigns
        /// this row's DataContext to its SelectedItem before acting, so the owner must not be null
        /// for clicks to work.
        /// </summary>
        public ListBox Owner { get; private set; }

        private static void IsUseCompleteCookChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
			// Passes the current OrderInfo even when it is null. SetFoodOutButton returns at once
			// in that case, so this callback needs no null check of its own.
			SetFoodOutButton(d as OrderListSimpleItem, (d as OrderListSimpleItem).OrderInfo);
		}


		private static void IsUseMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Skipped until an order is set because SetOrderMenuContent reads OrderInfo fields
            // without checking for null.
            OrderListSimpleItem control = d as OrderListSimpleItem;
            if (control.OrderInfo != null)
                SetOrderMenuContent(control);
        }

        private static void IsManageVatSeparateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Switches between showing the delivery charge and VAT separately and showing the
            // combined total, once an order exists.
            OrderListSimpleItem control = d as OrderListSimpleItem;
            if (control.OrderInfo != null)
                SetManageVatSeparateDisplay(control);
        }

        private static void IsUseManageShopOrderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Has an effect only for a Call order with the setting turned on, as decided inside
            // SetUseManageShopOrderChange.
            OrderListSimpleItem control = d as OrderListSimpleItem;
            if (control.OrderInfo != null)
			    SetUseManageShopOrderChange(control);
		}

		/// <summary>
		/// 강제배차 표시여부
		/// </summary>
		private static void IsManageAssignCallShowYnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-applies the rule in SetManageAssignCallShowYn, which may overwrite the second
            // step label of the current order.
            OrderListSimpleItem control = d as OrderListSimpleItem;
            if (control.OrderInfo != null)
                SetManageAssignCallShowYn(control, control.OrderInfo);
        }

        private static void IsManageSupportFundShowYnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Shows or hides the support fund block for the current order under the new setting.
            OrderListSimpleItem control = d as OrderListSimpleItem;
            if (control.OrderInfo != null)
                SetManageSupportFundShowYn(control);
        }


        private static void CallElapsedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrderListSimpleItem control = d as OrderListSimpleItem;
            if (control.OrderInfo != null)
            {
                OrderInfo order = control.OrderInfo;
                // Reads CallElapsedTime from the order rather than the new property value and
                // feeds it to the donut's progress value. PickupDelayTimeChanged drives the same
                // donut's Text.
                control.dpDonutProgress.Value = order.CallElapsedTime;
            }
        }

        private static void PickupDelayTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrderListSimpleItem control = d as OrderListSimpleItem;
            if (control.OrderInfo != null)
            {
                OrderInfo order = control.OrderInfo;
                // Shows the order's PickupDelayTime as plain digits in the donut, so for example 7
                // becomes "7".
                control.dpDonutProgress.Text = string.Format("{0}", order.PickupDelayTime);
            }
        }

        /// <summary>
        /// While the order is in Call, the rider pickup estimate is always hidden. In other states
        /// it shows only when OrderRiderPickupEstimateTime is non-zero.
        /// </summary>
        private static void RiderPickupDelayTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrderListSimpleItem control = d as OrderListSimpleItem;

            if (control.OrderInfo == null)
                return;

            OrderInfo order = control.OrderInfo;

            if (order.OrderState == OrderState.Call)
			{
                control.spRiderPickupEstimateTime.Visibility = Visibility.Collapsed;
                return;
			}

            control.spRiderPickupEstimateTime.Visibility =
                (order.OrderRiderPickupEstimateTime == 0) ? Visibility.Collapsed : Visibility.Visible;

            // Outside Call, the text is written even while the panel is collapsed, so it is
            // already current when the panel appears.
            control.txtRiderPickupEstimateTime.Text = string.Format("{0}", order.RiderPickupDelayTime);
        }


        private static void ReserveRestTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrderListSimpleItem control = d as OrderListSimpleItem;
            if (control.OrderInfo != null)
                SetReserveRestTime(control);
        }

        /// <summary>
        /// Shows how long until a reserved order is received, as whole hours or as minutes, with a
        /// matching suffix label.
        /// </summary>
        private static void SetReserveRestTime(OrderListSimpleItem control)
        {
            OrderInfo info = control.OrderInfo;

            control.txtReserveRestTimeText.Visibility = (info.OrderState == OrderState.Reserve) ? Visibility.Visible : Visibility.Collapsed;

            // At 0 or below, neither branch runs, so the previously shown text stays on screen.
            // Both labels are visible only in Reserve.
            if (info.ReserveRestTime > 120)
            {
                // Above two hours the value is shown in whole hours using integer division: 150
                // minutes gives 150 / 60 = 2 with the hours suffix, so up to 59 leftover minutes
                // are dropped.
                control.txtReserveRestTimeText.Text = (info.ReserveRestTime / 60).ToString();
                control.txtReserveRestTypeText.Text = ("시간 후");
            }
            else if (0 < info.ReserveRestTime && info.ReserveRestTime <= 120)
            {
                // From 1 to 120 minutes the value is shown unchanged with the minutes suffix, so
                // exactly 120 shows "120" and not "2".
                control.txtReserveRestTimeText.Text = info.ReserveRestTime.ToString();
                control.txtReserveRestTypeText.Text = ("분 후");
            }

            control.txtReserveRestTypeText.Visibility = (info.OrderState == OrderState.Reserve) ? Visibility.Visible : Visibility.Collapsed;
        }

        private static void ElapsedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OrderListSimpleItem control = d as OrderListSimpleItem;
            if (control.OrderInfo != null)
            {
                OrderInfo order = control.OrderInfo;
                // Recomputes the remaining or elapsed time text from the order's own ElapsedTime
                // field.
                SetElapsedTimeText(control, order);
            }
        }

        /// <summary>
        /// Rebuilds the row in a fixed order: order number, elapsed time and menu, then payment,
        /// group, addresses and phones, amounts and charge areas, background and border, combo,
        /// food-out and main buttons, route logo, and last the status timeline. Steps that depend
        /// on shop settings call the same Set* helpers as the setting callbacks, so both routes
        /// give the same result. Several states share the same controls, so the shared resets come
        /// before each switch, and each branch then sets only what it needs.
        /// </summary>
        private static void OrderInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
			// The cast needs no check because the callback is registered only for this type, so d
			// is always an OrderListSimpleItem or a subclass.
			OrderListSimpleItem control = d as OrderListSimpleItem;

			OrderInfo info = control.OrderInfo;
            if (info == null)
                return;

			TextBlock actionText;
			OrderState state = info.OrderState;


			// 주문 접수번호
			control.txtOrderIdx01.Text = info.ShowOrderIdx;

			// 주문 예상시간
			SetElapsedTimeText(control, info);

			// 메뉴
			SetOrderMenuContent(control);

            // 카드 결제정보
            if (info.OrderFoodPaymentType == OrderFoodPaymentType.Card)
            {
                // Card orders show the card name and approval number in their own block. Other
                // payment types only hide the block and leave the old texts in it.
                control.bdCardInfo.Visibility = Visibility.Visible;
                control.txtCardName.Text = info.CardName;
                control.txtPaymentApproveNumber.Text = info.PaymentApproveNumber;
            }
            else
                control.bdCardInfo.Visibility = Visibility.Collapsed;

            // 묶음 코스
            if (!string.IsNullOrEmpty(info.GroupName))
            {
                control.txtOrderGroupName.Visibility = Visibility.Visible;
                // GroupColor must be a colour string that BrushConverter can parse, such as
                // "#RRGGBB". The label adds the course suffix to GroupName, so "A" becomes "A코스".
                control.txtOrderGroupName.Background = (Brush)new BrushConverter().ConvertFrom(info.GroupColor);
                control.txtOrderGroupName.Text = string.Format("{0}코스", info.GroupName);
            }
            else
                control.txtOrderGroupName.Visibility = Visibility.Collapsed;

            // 매장 주소
            control.wrpQuickShopAddress.Visibility = Visibility.Visible;
            // Together with the line above, the shop address area, divider and destination badge
            // are made visible again on each refresh, whatever an earlier state left.
            control.bdQuickAddressDivision.Visibility = Visibility.Visible;
            control.bdQuickDestinationBadge.Visibility = Visibility.Visible;
            control.txtShowShopAddress.FontWeight = FontWeights.Normal;
            // Setting Text to empty clears the Inlines collection, so the runs added below replace
            // the previous order's address and do not pile up after it.
            control.txtShowShopAddress.Text = string.Empty;
            if (!string.IsNullOrEmpty(info.ShowAddress))
                control.txtShowShopAddress.Inlines.Add(new Run(info.ShowShopAddress + " "));
            control.txtShowShopAddress.Inlines.Add(new Run(info.ShopAddressSub + " | "));
            // The departure name comes last, in brackets and bold, after the address and
            // sub-address, which are separated by " | ".
            control.txtShowShopAddress.Inlines.Add(new Run("[" + info.ShopDepartureName + "] ") { FontWeight = FontWeights.Bold });

            // 매장 전화번호
            control.txtShopTelNo.Text = StringConverter.ToTelString(info.ShopTelNo);

            // 배달 지번주소
            if (info.OrderState == OrderState.Complete)
            {
                control.txtOrderDestinationJibunAddress.FontWeight = FontWeights.ExtraBold;
                // A Complete order gets one extra-bold plain string, "address sub | ", instead of
                // inline runs. Assigning Text also drops any runs left from an earlier state.
                control.txtOrderDestinationJibunAddress.Text = string.Format("{0} {1} | ", info.ShowAddress, info.OrderDestinationJibunAddressSub);
                control.txtOrderDestinationTelNo.FontWeight = FontWeights.ExtraBold;
            }
            else
            {
                // 배달지명 굵게
                control.txtOrderDestinationJibunAddress.FontWeight = FontWeights.Normal;
                // Cleared first so the four runs below rebuild the line: bold bracketed
                // destination name, address, sub-address, then the change distance in metres, for
                // example "(350m) | ".
                control.txtOrderDestinationJibunAddress.Text = string.Empty;
                control.txtOrderDestinationJibunAddress.Inlines.Add(new Run("[" + info.OrderDestinationName + "] ") { FontWeight = FontWeights.Bold });
                control.txtOrderDestinationJibunAddress.Inlines.Add(new Run(info.ShowAddress + " "));
                control.txtOrderDestinationJibunAddress.Inlines.Add(new Run(info.OrderDestinationJibunAddressSub + " "));
                control.txtOrderDestinationJibunAddress.Inlines.Add(new Run(string.Format("({0}m) | ", info.OrderDestinationChangeDistance)));
                control.txtOrderDestinationTelNo.FontWeight = FontWeights.Normal;
            }

            // 배달 전화번호
            control.txtOrderDestinationTelNo.Text = StringConverter.ToTelString(info.OrderDestinationTelNo);

            // 음식 결제타입.
            control.txtOrderFoodPaymentType.Text = string.Empty;
            // Cash, Card, Variety and Advance write their label into txtOrderFoodPaymentType02.
            // Only an unlisted type writes into txtOrderFoodPaymentType, which was just cleared,
            // so for a known type it stays empty.
            switch (info.OrderFoodPaymentType)
            {
                case OrderFoodPaymentType.Cash:
                    control.txtOrderFoodPaymentType02.Text = "현금";
                    break;
                case OrderFoodPaymentType.Card:
                    control.txtOrderFoodPaymentType02.Text = "카드";
                    break;
                case OrderFoodPaymentType.Variety:
                    control.txtOrderFoodPaymentType02.Text = "분할결제";
                    break;
				case OrderFoodPaymentType.Advance:
					control.txtOrderFoodPaymentType02.Text = "선결제";
					break;
                default:
                    control.txtOrderFoodPaymentType.Text = "기타";
                    break;
			}

			// 음식 금액
			control.txtOrderOrderFoodCost.Text = info.OrderFoodCost.ToString("###,###;###,###;0");
			state = info.OrderState;
            // In these states the delivery charge, VAT and distance are hidden together. Complete,
            // PickUp and Takeout later call SetManageVatSeparateDisplay again, but that only
            // changes the texts, not this visibility.
            if (state == OrderState.Self || state == OrderState.SelfCancel ||
                state == OrderState.SelfComplete || state == OrderState.Takeout ||
                state == OrderState.TakeoutCancel || state == OrderState.TakeoutComplete)
            {
                control.spOrderDeliveryChargeArea.Visibility = Visibility.Collapsed;
                control.spOrderVatArea.Visibility = Visibility.Collapsed;
                control.spOrderDestinationChangeDistanceArea.Visibility = Visibility.Collapsed;
            }
            else
            {
                control.spOrderDeliveryChargeArea.Visibility = Visibility.Visible;
                control.spOrderVatArea.Visibility = Visibility.Visible;
                control.spOrderDestinationChangeDistanceArea.Visibility = Visibility.Visible;
            }

            // 배달비.
            SetManageVatSeparateDisplay(control);

            // 지원금.
            SetManageSupportFundShowYn(control);

            // 변경 거리
            control.txtOrderDestinationChangeDistance.Text = info.OrderDestinationChangeDistance.ToString("#m;#m;0m");
            // The memo is copied unchanged. MemoMoreButton_Click only raises MemoMoreClick so that
            // a listener can show the rest.
            control.txtOrderDeliveryMemo.Text = info.OrderDeliveryMemo;

            // 배경색
            switch (state)
            {
                // Each group of states gets its own row background. A state not named in this
                // switch falls to the transparent default.
                case OrderState.Call:
                    control.gdBase.Background = (Brush)new BrushConverter().ConvertFrom("#d8edfe");
                    break;
                case OrderState.Cancel:
                case OrderState.SelfCancel:
                case OrderState.TakeoutCancel:
                    // Cancelled rows reuse the waiting colour that is also used for the progress
                    // track.
                    control.gdBase.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_WAIT_COLOR_CODE);
                    break;
                case OrderState.Complete:
                case OrderState.SelfComplete:
                case OrderState.TakeoutComplete:
                    control.gdBase.Background = (Brush)new BrushConverter().ConvertFrom("#e0fef5");
                    break;
                case OrderState.Receive:
                case OrderState.FakeCall:
                case OrderState.FakeCallReserve:
                case OrderState.FakeCallRider:
                case OrderState.Hold:
                    control.gdBase.Background = (Brush)new BrushConverter().ConvertFrom("#fef6c4");
                    break;
                case OrderState.PickUp:
                    control.gdBase.Background = (Brush)new BrushConverter().ConvertFrom("#efe9fe");
                    break;
                case OrderState.Reserve:
                case OrderState.Takeout:
                case OrderState.Wait:
                    control.gdBase.Background = (Brush)new BrushConverter().ConvertFrom("#FFFFFF");
                    break;
                case OrderState.Self:
                    control.gdBase.Background = (Brush)new BrushConverter().ConvertFrom("#fee2c7");
                    break;
                default:
                    control.gdBase.Background = Brushes.Transparent;
                    break;
            }

            // 취소 표시
            if (state == OrderState.Cancel)
            {
                // A Cancel row gets a thick red-coded border, 3 on three sides and 5 on the right.
                // Other rows get a thin border only on the left and bottom.
                control.bdItemBorder.BorderBrush = (Brush)new BrushConverter().ConvertFrom("#FF0000");
                control.bdItemBorder.BorderThickness = new Thickness(3, 3, 5, 3);
                control.txtPaymentCanelCost.Visibility = Visibility.Visible;

                // The unpaid amount shows only when it is positive, with separators and the won
                // suffix: 8000 becomes "(8,000원 미결제)". Zero or less hides the text again.
                if (0 < info.UnpaidOrderFoodCost)
                    control.txtPaymentCanelCost.Text = string.Format("({0:###,###원} 미결제)", info.UnpaidOrderFoodCost);
                else
                    control.txtPaymentCanelCost.Visibility = Visibility.Collapsed;
            }
            else
            {
                control.bdItemBorder.BorderBrush = (Brush)new BrushConverter().ConvertFrom("#999999");
                control.bdItemBorder.BorderThickness = new Thickness(1, 0, 0, 1);
                control.txtPaymentCanelCost.Visibility = Visibility.Collapsed;
            }

            // 진행 영역
            if (state == OrderState.Reserve)
            {
                // Reserve swaps the waiting area for the doing area, which holds the second order
                // number and the reserve rest time. All other states show the waiting area.
                control.gdOrderStay.Visibility = Visibility.Collapsed;
                control.gdOrderDoing.Visibility = Visibility.Visible;
            }
            else
            {
                control.gdOrderStay.Visibility = Visibility.Visible;
                control.gdOrderDoing.Visibility = Visibility.Collapsed;
            }

            // Reset before the state switch: the delivery time panel is hidden and the track is
            // recoloured. Only the Takeout and TakeoutCancel branches turn the panel back on.
            control.spOrderDeliveryTime.Visibility = Visibility.Collapsed;
            control.bdStateProgressBackground.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_WAIT_COLOR_CODE);

            // 콤보박스
            switch (state)
            {
                // States with follow-up actions show the action combo, SelfCancel and
                // TakeoutCancel leave both controls as they were, and the rest hide them. Call and
                // Complete may show the combo again in the status switch further down.
                case OrderState.Reserve:
                case OrderState.Self:
                case OrderState.SelfComplete:
                case OrderState.Takeout:
                case OrderState.TakeoutComplete:
                case OrderState.Wait:
                    control.txtComboBoxDisplayText.Visibility = Visibility.Visible;
                    control.cbOrderAction.Visibility = Visibility.Visible;
                    break;
                case OrderState.SelfCancel:
                case OrderState.TakeoutCancel:
                    break;
                default:
                    control.txtComboBoxDisplayText.Visibility = Visibility.Collapsed;
                    control.cbOrderAction.Visibility = Visibility.Collapsed;
                    break;
            }

            // Runs after the combo step and before the main button step. It reads
            // IsUseCompleteCook and the order's cook-complete flag to choose between the food-out
            // and food-out-cancel buttons.
            SetFoodOutButton(control, info);

            // A Complete order keeps the button visible but disabled. It shows rider details there,
            // and clicking it sends nothing.
            if (info.OrderState == OrderState.Complete)
                control.btnOrderAction.IsEnabled = false;
			else
            {
				// Re-enabled for any state other than Complete, because a Complete order shown
				// earlier by this same control leaves the button disabled.
				control.btnOrderAction.IsEnabled = true;
                control.btnOrderAction.Visibility = Visibility.Visible;
            }

            // 주문 버튼
            control.gdGroupOrderButtonArea.Visibility = Visibility.Collapsed;
            // A new TextBlock is made on each refresh because a WPF element can belong to only one
            // parent. The default button colours are reset before the switch, which may override
            // them.
            actionText = new TextBlock();
            actionText.HorizontalAlignment = HorizontalAlignment.Center;
            control.btnOrderAction.Background = (Brush)new BrushConverter().ConvertFrom("#E6E6E6");
            control.btnOrderAction.Foreground = (Brush)new BrushConverter().ConvertFrom("#191919");

            // Chooses the main button's content and the command type that its click will send.
            switch (state)
            {
                case OrderState.Call:
                case OrderState.Complete:
                case OrderState.PickUp:
                    {
                        // 라이더 정보
                        TextBlock riderNameText = new TextBlock();
                        // The rider name is cut off with an ellipsis when it does not fit the
                        // button width.
                        riderNameText.HorizontalAlignment = HorizontalAlignment.Center;
                        riderNameText.FontSize = 13;
                        riderNameText.TextTrimming = TextTrimming.CharacterEllipsis;
                        riderNameText.Text = info.RiderName;

                        TextBlock riderTelText = new TextBlock();
                        riderTelText.HorizontalAlignment = HorizontalAlignment.Center;
                        riderTelText.Foreground = (Brush)new BrushConverter().ConvertFrom("#4284f4");
                        riderTelText.FontSize = 13;
                        riderTelText.Text = StringConverter.ToTelString(info.RiderTelNo);

                        StackPanel riderPanel = new StackPanel();
                        riderPanel.Children.Add(riderNameText);
                        riderPanel.Children.Add(riderTelText);

                        // Only a Call order adds a message icon under the rider's name and number.
                        if (info.OrderState == OrderState.Call)
                        {
                            Image messageImage = new Image();
                            messageImage.Width = 19;
                            messageImage.Margin = new Thickness(1);
                            // Loaded from the QualaTix.Common assembly's resources through a pack
                            // URI. HighQuality scaling keeps the 19-pixel icon smooth.
                            messageImage.Source = new BitmapImage(new Uri("pack://application:,,,/QualaTix.Common;component/Resources/icon_message01.png"));
                            RenderOptions.SetBitmapScalingMode(messageImage, BitmapScalingMode.HighQuality);
                            riderPanel.Children.Add(messageImage);
                        }

                        control.btnOrderAction.Content = riderPanel;
                        control.OrderReceiveListCommandType = OrderReceiveListCommandType.Rider;
                    }
                    break;
                case OrderState.Receive:
                case OrderState.FakeCall:
                case OrderState.FakeCallReserve:
                case OrderState.FakeCallRider:
                case OrderState.Hold:
                    // Orders that are received but not yet dispatched offer cancel as their
                    // action.
                    actionText.Text = "취소하기";
                    control.btnOrderAction.Content = actionText;
                    control.OrderReceiveListCommandType = OrderReceiveListCommandType.Cancel;
                    break;
                // Reserve and ungrouped Wait orders share the receive action and the same
                // highlighted button colours.
                case OrderState.Reserve:
                    actionText.Text = "접수하기";
                    control.btnOrderAction.Content = actionText;
                    control.btnOrderAction.Background = (Brush)new BrushConverter().ConvertFrom("#4284f4");
                    control.btnOrderAction.Foreground = (Brush)new BrushConverter().ConvertFrom("#FFFFFF");
                    control.OrderReceiveListCommandType = OrderReceiveListCommandType.Receive;
                    break;
                case OrderState.Self:
                    actionText.Text = "완료하기";
                    control.btnOrderAction.Content = actionText;
                    control.OrderReceiveListCommandType = OrderReceiveListCommandType.SelfComplete;
                    break;
                case OrderState.Takeout:
                    actionText.Text = "완료하기";
                    control.btnOrderAction.Content = actionText;
                    control.OrderReceiveListCommandType = OrderReceiveListCommandType.TakeoutComplete;
                    break;
                case OrderState.Wait:
                    // A grouped Wait order hides the single button and shows the group button,
                    // coloured by GroupColor. Its text puts the course name above the grouping
                    // label using \r\n.
                    if (!string.IsNullOrEmpty(info.GroupName))
                    {
                        control.btnOrderAction.Visibility = Visibility.Collapsed;
                        control.gdGroupOrderButtonArea.Visibility = Visibility.Visible;
                        control.btnGroupOrderAction.Background = (Brush)new BrushConverter().ConvertFrom(info.GroupColor);
                        control.btnGroupOrderAction.Content = string.Format("{0}코스\r\n 묶음", info.GroupName);
                    }
                    else
                    {
                        actionText.Text = "접수하기";
                        control.btnOrderAction.Content = actionText;
                        control.btnOrderAction.Background = (Brush)new BrushConverter().ConvertFrom("#4284f4");
                        control.btnOrderAction.Foreground = (Brush)new BrushConverter().ConvertFrom("#FFFFFF");
                        control.OrderReceiveListCommandType = OrderReceiveListCommandType.Receive;
                    }
                    break;
                default:
                    // Every state not named above, such as Cancel, SelfCancel, SelfComplete,
                    // TakeoutCancel and TakeoutComplete, offers re-receive.
                    actionText.Text = "재접수하기";
                    control.btnOrderAction.Content = actionText;
                    control.OrderReceiveListCommandType = OrderReceiveListCommandType.ReReceive;
                    break;
            }

			// 배민, 요기요 로고이미지
			if (info.OrderRoute == OrderRoute.Baemin && state == OrderState.Call)
            {
				// Route logos appear only for Call orders, with a different width for each logo.
				// Freeze makes the bitmap read-only so WPF can share it without tracking changes.
				control.imgOrderRoute.Width = 60;
				control.imgOrderRoute.Source = new BitmapImage(new Uri("pack://application:,,,/QualaTix.Common;component/Resources/icon_baemin02.png"));
				control.imgOrderRoute.Source.Freeze();
			}
			else if (info.OrderRoute == OrderRoute.Yogiyo && state == OrderState.Call)
			{
				control.imgOrderRoute.Width = 40;
				control.imgOrderRoute.Source = new BitmapImage(new Uri("pack://application:,,,/QualaTix.Common;component/Resources/icon_yogiyo02.png"));
				control.imgOrderRoute.Source.Freeze();
			}
            else
                control.imgOrderRoute.Source = null;

			// 주문상태 정보
			switch (info.OrderState)
            {
                // Fills the status timeline: up to four step labels (txtState01 to txtState04),
                // their times, and a progress bar whose column span and colour depend on the
                // state.
                case OrderState.Reserve:
                    control.txtDoingMessage.Text = "접수 예정";
                    // Reserve rows repeat the order number in the doing area and show the time
                    // left until receipt.
                    control.txtOrderIdx02.Text = info.ShowOrderIdx;
                    SetReserveRestTime(control);

                    control.txtState01.FontSize = STATUS_ACTIVE_FONT_SIZE;
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState01.Text = "예약";
                    control.txtState02.Text = "배차";

                    // The progress bar covers 2 columns of the status grid here, against 4 for
                    // most states and 3 for Takeout.
                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 2);
                    // Times use the 24-hour "HH:mm" pattern, so 2:05 in the afternoon shows
                    // "14:05".
                    control.txtStateTime01.Text = string.Format("{0:HH:mm}", info.OrderReceiveDatetime);

                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_RESERVE_COLOR_CODE);
                    control.bdStateProgress.Visibility = Visibility.Visible;
                    control.spRiderPickupEstimateTime.Visibility = Visibility.Collapsed;
                    // 상태 텍스트 영역
                    control.txtState03.Text = string.Empty;
                    control.txtState04.Text = string.Empty;

                    // These later step times, like the two labels just above, are blanked so that
                    // values from a state shown earlier do not remain.
                    control.txtStateTime02.Text = string.Empty;
                    control.txtStateTime03.Text = string.Empty;
                    control.txtStateTime04.Text = string.Empty;
                    break;

                case OrderState.Receive:
                case OrderState.FakeCall:
                case OrderState.FakeCallReserve:
                case OrderState.FakeCallRider:
                    control.txtState01.FontSize = STATUS_ACTIVE_FONT_SIZE;
                    control.txtState01.FontWeight = FontWeights.ExtraBold;
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState01.Text = "접수";

                    control.txtState02.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState02.Text = "배차";

                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 2);
                    control.txtStateTime01.Text = string.Format("{0:HH:mm}", info.OrderReceiveDatetime);
                    // Year 1 is the DateTime default, so an order not yet called shows an empty
                    // second time instead of "00:00".
                    control.txtStateTime02.Text = 1 < info.OrderCallDatetime.Year ? string.Format("{0:HH:mm}", info.OrderCallDatetime) : string.Empty;

                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_BASE_COLOR_CODE);
                    control.bdStateProgress.Visibility = Visibility.Visible;
                    control.spRiderPickupEstimateTime.Visibility = Visibility.Collapsed;
                    // Receive-type orders never show the call-cancel text, even if a Call refresh
                    // turned it on earlier.
                    control.txtOrderCallCancelText.Visibility = Visibility.Collapsed;
                    break;

                case OrderState.Wait:
                    {
                        control.txtState01.FontSize = STATUS_ACTIVE_FONT_SIZE;
                        control.txtState01.FontWeight = FontWeights.ExtraBold;
                        control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                        control.txtState01.Text = "대기";

                        control.txtOrderCallCancelText.Visibility = Visibility.Collapsed;
                        control.spRiderPickupEstimateTime.Visibility = Visibility.Collapsed;
                    }
                    break;
                case OrderState.Hold:
                    // 배달접수,콜대기
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState01.Text = "접수";

                    control.txtStateTime01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);

                    control.txtOrderCallCancelText.Visibility = Visibility.Collapsed;

                    // Hold is drawn with the waiting colour across all 4 columns and does not
                    // change the first label's font size.
                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 4);
                    control.txtStateTime01.Text = string.Format("{0:HH:mm}", info.OrderReceiveDatetime);

                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_WAIT_COLOR_CODE);
                    control.bdStateProgress.Visibility = Visibility.Visible;
                    control.spRiderPickupEstimateTime.Visibility = Visibility.Collapsed;

                    break;
                case OrderState.Call:
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState01.Text = "접수";

                    // For a Call order this may show the call-cancel text and the action combo,
                    // depending on the shop setting.
                    SetUseManageShopOrderChange(control);

                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 4);
                    // Call rows start their timeline from OrderWaitDatetime, where the other
                    // states use the receive or registration time.
                    control.txtStateTime01.Text = string.Format("{0:HH:mm}", info.OrderWaitDatetime);

                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_BASE_COLOR_CODE);
                    control.bdStateProgress.Visibility = Visibility.Visible;
                    control.spRiderPickupEstimateTime.Visibility = Visibility.Collapsed;

                    // 상태 텍스트 영역
                    control.txtState03.Text = string.Empty;
                    control.txtState04.Text = string.Empty;

                    control.txtStateTime02.Text = string.Empty;
                    control.txtStateTime03.Text = string.Empty;
                    control.txtStateTime04.Text = string.Empty;
                    break;
                case OrderState.Self:
                    control.txtState01.FontSize = STATUS_ACTIVE_FONT_SIZE;
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState01.Text = "포장";

                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 4);
                    control.txtStateTime01.Text = string.Format("{0:HH:mm}", info.OrderReceiveDatetime);
                    control.txtStateTime02.Text = 1 < info.OrderCallDatetime.Year ? string.Format("{0:HH:mm}", info.OrderCallDatetime) : string.Empty;

                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_BASE_COLOR_CODE);
                    control.bdStateProgress.Visibility = Visibility.Visible;
                    control.spRiderPickupEstimateTime.Visibility = Visibility.Collapsed;

                    // The Self work type relabels the first step and blanks the next two. Other
                    // work types show the dispatch and pickup labels.
                    if (info.OrderWorkType == OrderWorkType.Self)
                    {
                        control.txtState01.Text = "자체";
                        control.txtState02.Text = string.Empty;
                        control.txtState03.Text = string.Empty;
                    }
                    else
                    {
                        control.txtState02.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                        control.txtState02.Text = "배차";
                        control.txtState03.Text = "픽업";
                    }
                    break;
                case OrderState.Complete:
                    control.txtOrderIdx02.Text = info.ShowOrderIdx;

                    control.txtState01.FontWeight = FontWeights.ExtraBold;
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState01.Text = "포장";

                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 4);
                    control.txtStateTime01.Text = string.Format("{0:HH:mm}", info.OrderReceiveDatetime);
                    control.txtStateTime02.Text = 1 < info.OrderCallDatetime.Year ? string.Format("{0:HH:mm}", info.OrderCallDatetime) : string.Empty;

                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_BASE_COLOR_CODE);
                    control.bdStateProgress.Visibility = Visibility.Visible;
                    // Whatever the earlier combo switch did, a Complete order always shows the combo
                    // enabled, filled from the order's own action items.
                    control.cbOrderAction.Visibility = Visibility.Visible;
                    control.cbOrderAction.IsEnabled = true;
                    control.cbOrderAction.ItemsSource = info.OrderListActionComboBoxItems;

                    // For a self-handled Complete order, only the second step label is cleared.
                    if (info.OrderWorkType == OrderWorkType.Self)
                        control.txtState02.Text = string.Empty;

                    SetManageAssignCallShowYn(control, info);

                    SetManageVatSeparateDisplay(control);
                    break;
                case OrderState.PickUp:
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);

                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 4);
                    control.txtStateTime01.Text = string.Format("{0:HH:mm}", info.OrderReceiveDatetime);
                    control.txtStateTime02.Text = 1 < info.OrderCallDatetime.Year ? string.Format("{0:HH:mm}", info.OrderCallDatetime) : string.Empty;

                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_BASE_COLOR_CODE);
                    control.bdStateProgress.Visibility = Visibility.Visible;

                    // Unlike Call, a PickUp order shows the rider pickup estimate panel whenever
                    // OrderRiderPickupEstimateTime is not zero.
                    control.spRiderPickupEstimateTime.Visibility =
                        (control.OrderInfo.OrderRiderPickupEstimateTime == 0) ? Visibility.Collapsed : Visibility.Visible;

                    if (info.OrderWorkType == OrderWorkType.Self)
                    {
                        control.txtState01.Text = "자체";
                        control.txtState02.Text = string.Empty;
                        control.txtState03.Text = string.Empty;
                    }
                    else
                    {
                        control.txtState02.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                        control.txtState02.Text = "배차";
                        control.txtState03.Text = "픽업";
                    }

                    SetManageVatSeparateDisplay(control);
                    break;
                case OrderState.Takeout:
                case OrderState.TakeoutCancel:
                    control.spOrderDeliveryTime.Visibility = Visibility.Visible;
                    // A delivery time of 0 shows the immediate label without the minutes suffix. A
                    // value such as 20 shows "20" with the suffix.
                    if (info.OrderDeliveryTime == 0)
                    {
                        control.txtOrderDeliveryTimeMinText.Visibility = Visibility.Collapsed;
                        control.txtOrderDeliveryTime.Text = "즉시";
                    }
                    else
                    {
                        control.txtOrderDeliveryTime.Text = info.OrderDeliveryTime.ToString();
                        control.txtOrderDeliveryTimeMinText.Visibility = Visibility.Visible;
                    }

                    control.txtState01.FontSize = STATUS_ACTIVE_FONT_SIZE;
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState01.FontWeight = FontWeights.ExtraBold;

                    control.txtState02.FontWeight = FontWeights.Normal;

                    control.txtState03.Text = string.Empty;
                    control.txtState03.FontSize = TIME_ACTIVE_FONT_SIZE;

                    // TakeoutCancel shows the first label as takeout and clears the second. Only a
                    // Takeout order gets the dispatch and pickup labels below.
                    if (info.OrderState == OrderState.TakeoutCancel)
                    {
                        control.txtState01.Text = "포장";
                        control.txtState02.Text = string.Empty;
                    }

                    // Takeout spans 3 columns and shows the pickup time in the third slot once it
                    // has been set, meaning a year above 1.
                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 3);
                    control.txtStateTime03.Text = 1 < info.OrderPickupDatetime.Year ? string.Format("{0:HH:mm}", info.OrderPickupDatetime) : string.Empty;

                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_BASE_COLOR_CODE);
                    control.bdStateProgress.Visibility = Visibility.Visible;
                    control.spRiderPickupEstimateTime.Visibility = Visibility.Collapsed;

                    if (info.OrderWorkType == OrderWorkType.Self)
                    {
                        control.txtState01.Text = "자체";
                        control.txtState02.Text = string.Empty;
                        control.txtState03.Text = string.Empty;
                    }
                    else if (info.OrderState == OrderState.Takeout)
                    {
                        control.txtState02.Text = "배차";
                        control.txtState03.Text = "픽업";
                    }
                    SetManageVatSeparateDisplay(control);
                    break;

                case OrderState.TakeoutComplete:
                    control.txtState01.FontSize = STATUS_ACTIVE_FONT_SIZE;
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState01.FontWeight = FontWeights.ExtraBold;
                    control.txtState01.Text = "포장";

                    // The first time is shrunk and the fourth step is enlarged and bolded so the
                    // completion step reads as current. The first time is then filled from
                    // OrderRegDatetime.
                    control.txtStateTime01.FontSize = TIME_NONE_ACTIVE_FONT_SIZE;
                    control.txtStateTime01.FontWeight = FontWeights.Normal;

                    control.txtState03.FontWeight = FontWeights.Normal;
                    control.txtState03.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_NONE_ACTIVE_COLOR_CODE);

                    control.txtState04.FontSize = STATUS_ACTIVE_FONT_SIZE;
                    control.txtState04.FontWeight = FontWeights.ExtraBold;
                    control.txtState04.Text = "완료";

                    control.txtStateTime04.FontSize = TIME_ACTIVE_FONT_SIZE;
                    control.txtStateTime04.FontWeight = FontWeights.ExtraBold;
                    control.txtStateTime04.Text = string.Format("{0:HH:mm}", info.OrderCompleteDatetime);

                    // The takeout completion colours the whole 4-column bar.
                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_TAKEOUT_COLOR_CODE);
                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 4);
                    control.txtStateTime01.Text = string.Format("{0:HH:mm}", info.OrderRegDatetime);

                    control.bdStateProgress.Visibility = Visibility.Visible;
					break;
                case OrderState.SelfComplete:
                    control.txtState01.FontSize = STATUS_ACTIVE_FONT_SIZE;
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState01.FontWeight = FontWeights.ExtraBold;

                    control.txtStateTime01.FontSize = TIME_NONE_ACTIVE_FONT_SIZE;
                    control.txtStateTime01.FontWeight = FontWeights.Normal;

                    control.txtState03.FontWeight = FontWeights.Normal;
                    control.txtState03.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_NONE_ACTIVE_COLOR_CODE);

                    control.txtState04.FontSize = STATUS_ACTIVE_FONT_SIZE;
                    control.txtState04.FontWeight = FontWeights.ExtraBold;
                    control.txtState04.Text = "완료";

                    control.txtStateTime04.FontSize = TIME_ACTIVE_FONT_SIZE;
                    control.txtStateTime04.FontWeight = FontWeights.ExtraBold;
                    control.txtStateTime04.Text = string.Format("{0:HH:mm}", info.OrderCompleteDatetime);

                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_SELF_COLOR_CODE);
                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 4);
                    control.txtStateTime01.Text = string.Format("{0:HH:mm}", info.OrderRegDatetime);
                    // SelfComplete also clears the second time, which TakeoutComplete leaves as it
                    // was.
                    control.txtStateTime02.Text = string.Empty;

                    control.bdStateProgress.Visibility = Visibility.Visible;
                    break;
                // SelfCancel shows only the receive step on the base colour. The cancel label on
                // the fourth step is set only by the Cancel branch.
                case OrderState.SelfCancel:
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState01.Text = "접수";

                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 4);
                    control.txtStateTime01.Text = string.Format("{0:HH:mm}", info.OrderReceiveDatetime);

                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_BASE_COLOR_CODE);
                    control.bdStateProgress.Visibility = Visibility.Visible;
                    control.spRiderPickupEstimateTime.Visibility = Visibility.Collapsed;
                    break;
                // Cancel greys steps two and three, bolds the fourth step with the cancel label
                // and cancel time, and colours the whole bar with the cancel colour.
                case OrderState.Cancel:
                    control.txtState01.FontSize = STATUS_ACTIVE_FONT_SIZE;
                    control.txtState01.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState01.FontWeight = FontWeights.ExtraBold;

                    control.txtStateTime01.FontSize = STATUS_NONE_ACTIVE_FONT_SIZE;
                    control.txtStateTime01.FontWeight = FontWeights.Normal;

                    control.txtState02.FontWeight = FontWeights.Normal;
                    control.txtState02.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_NONE_ACTIVE_COLOR_CODE);

                    control.txtState03.FontWeight = FontWeights.Normal;
                    control.txtState03.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_NONE_ACTIVE_COLOR_CODE);

                    control.txtState04.FontSize = STATUS_ACTIVE_FONT_SIZE;
                    control.txtState04.FontWeight = FontWeights.ExtraBold;
                    control.txtState04.Foreground = (Brush)new BrushConverter().ConvertFrom(STATUS_ACTIVE_COLOR_CODE);
                    control.txtState04.Text = "취소";

                    control.txtStateTime04.FontSize = TIME_ACTIVE_FONT_SIZE;
                    control.txtStateTime04.FontWeight = FontWeights.ExtraBold;
                    control.txtStateTime04.Text = string.Format("{0:HH:mm}", info.OrderCancelDatetime);

                    control.bdStateProgress.Background = (Brush)new BrushConverter().ConvertFrom(STATUS_PROGRESS_CANCEL_COLOR_CODE);
                    System.Windows.Controls.Grid.SetColumnSpan(control.bdStateProgress, 4);
                    control.txtStateTime01.Text = string.Format("{0:HH:mm}", info.OrderRegDatetime);

                    control.bdStateProgress.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Writes the remaining or elapsed time into txtElapsedTime, with an optional tail text.
        /// The tail is hidden first, and each path that needs it turns it back on.
        /// </summary>
        private static void SetElapsedTimeText(OrderListSimpleItem control, OrderInfo orderInfo)
        {
            control.txtElapsedTimeTali.Visibility = Visibility.Collapsed;

            // 접수 대기 상태일 때 남은 자동 콜 배차 시간은 보이지 않는다.
            if (orderInfo.OrderState == OrderState.Hold)
            {
                control.txtElapsedTime.Foreground = (Brush)new BrushConverter().ConvertFrom("#191919");
                control.txtElapsedTime.Text = string.Empty;
                return;
            }

            switch (orderInfo.OrderState)
            {
                // Finished and cancelled orders use the dark text colour, and every other state
                // starts with the other colour. A negative remaining time overrides it further
                // down.
                case OrderState.SelfComplete:
                case OrderState.TakeoutComplete:
                case OrderState.Cancel:
                    control.txtElapsedTime.Foreground = (Brush)new BrushConverter().ConvertFrom("#191919");
                    break;
                default:
                    control.txtElapsedTime.Foreground = (Brush)new BrushConverter().ConvertFrom("#4284f4");
                    break;
            }

            // Cancel shows the cancel label with the tail made visible, then stops before any time
            // is formatted.
            if (orderInfo.OrderState == OrderState.Cancel)
            {
                control.txtElapsedTimeTali.Visibility = Visibility.Visible;
                control.txtElapsedTime.Text = "취소";
                return;
            }

            // IsUseElapseTime is read from the OrderInfo type, not from this order, so one switch
            // sets the format for every row. When it is on, zero and above get the remaining tail
            // and negatives get the elapsed tail. When it is off, no tail is shown.
            if (OrderInfo.IsUseElapseTime)
            {
                if (orderInfo.ElapsedTime >= 0)
                {
                    // For example, 1500 gives 1500 / 1440 = 1 day, 150 gives 150 / 60 = 2 hours,
                    // and 90 stays 90 minutes. Exactly 1440 falls to the hour branch as 24 hours,
                    // because the day test is strict.
                    if (1440 < orderInfo.ElapsedTime) // 일.
                        control.txtElapsedTime.Text = string.Format("{0}일", orderInfo.ElapsedTime / 1440);
                    else if (120 < orderInfo.ElapsedTime) // 시간.
                        control.txtElapsedTime.Text = string.Format("{0}시간", orderInfo.ElapsedTime / 60);
                    else if (orderInfo.ElapsedTime < 1) // '방금전'.
                    {
                        // Zero returns before the tail is shown, so "방금 전" appears without a tail.
                        control.txtElapsedTime.Text = "방금 전";
                        return;
                    }
                    else  // 분.
                        control.txtElapsedTime.Text = string.Format("{0}분", orderInfo.ElapsedTime);

                    control.txtElapsedTimeTali.Visibility = Visibility.Visible;
                    control.txtElapsedTimeTali.Text = " 남음";
                }
                else
                {
                    // A negative value is overdue, so it gets its own text colour and the elapsed
                    // tail.
                    control.txtElapsedTime.Foreground = (Brush)new BrushConverter().ConvertFrom("#980000");

                    control.txtElapsedTimeTali.Visibility = Visibility.Visible;
                    control.txtElapsedTimeTali.Text = " 경과";

                    // From -1 to -59 the minutes are printed with their minus sign, so -30 gives
                    // "-30분".
                    if (orderInfo.ElapsedTime >= -59) // 분.
                        control.txtElapsedTime.Text = string.Format("{0}분", orderInfo.ElapsedTime);
                    else
                    {
                        // Integer division of the absolute value keeps whole hours, then the sign
                        // is restored: -90 gives -(90 / 60) = -1, and -1500 gives -(1500 / 60) =
                        // -25.
                        int numericCalulationElapsedTime = -1 * (Math.Abs(orderInfo.ElapsedTime) / 60);

                        // From -1 to -23 hours the value is printed with its sign, for example
                        // "-1시간". At -24 or below the day branch prints a positive count: -25
                        // gives -1 * (-25 / 24) = 1, so "1일".
                        if (numericCalulationElapsedTime > -24) // 시간단위.
                            control.txtElapsedTime.Text = string.Format("{0}시간", numericCalulationElapsedTime);
                        else // 일단위.
                            control.txtElapsedTime.Text = string.Format("{0}일", -1 * (numericCalulationElapsedTime / 24));
                    }
                }
            }
            else
            {
                // With the switch off, 1440 already counts as a day and values up to 120 stay in
                // minutes. Anything below 1, negatives included, shows "방금 전", and the tail stays
                // hidden on this path.
                if (orderInfo.ElapsedTime >= 1440) // 일.
                    control.txtElapsedTime.Text = string.Format("{0}일", orderInfo.ElapsedTime / 1440);
                else if (120 < orderInfo.ElapsedTime) // 시간.
                    control.txtElapsedTime.Text = string.Format("{0}시간", orderInfo.ElapsedTime / 60);
                else if (orderInfo.ElapsedTime < 1)
                    control.txtElapsedTime.Text = "방금 전";
                else // 분.
                    control.txtElapsedTime.Text = string.Format("{0}분", orderInfo.ElapsedTime);
            }
        }

        /// <summary>
        /// Chooses between the food-out and food-out-cancel buttons. The Takeout work type hides
        /// both before the state is looked at.
        /// </summary>
        private static void SetFoodOutButton(OrderListSimpleItem control, OrderInfo orderInfo)
        {
			if (orderInfo == null)
				return;

            if (orderInfo.OrderWorkType == OrderWorkType.Takeout)
            {
                control.btnFoodOut.Visibility = Visibility.Collapsed;
                control.btnFoodOutCancel.Visibility = Visibility.Collapsed;
                return;
            }

            switch (orderInfo.OrderState)
            {
                case OrderState.Call:
                case OrderState.Receive:
                case OrderState.FakeCall:
                case OrderState.FakeCallReserve:
                case OrderState.FakeCallRider:
                case OrderState.Hold:
                    // Before pickup, the food-out button appears only when IsUseCompleteCook is
                    // on. When it is off, both buttons keep their current visibility, and the
                    // cook-complete flag is not checked for these states.
                    if (control.IsUseCompleteCook)
                    {
                        control.btnFoodOut.Visibility = Visibility.Visible;
                        control.btnFoodOutCancel.Visibility = Visibility.Collapsed;
                    }
                    return;
                // Once an order is cancelled, completed or picked up, neither button is shown.
                case OrderState.Cancel:
                case OrderState.Complete:
                case OrderState.PickUp:
                    control.btnFoodOut.Visibility = Visibility.Collapsed;
                    control.btnFoodOutCancel.Visibility = Visibility.Collapsed;
                    return;
            }

			// Reached only for states not listed above, such as Wait, Reserve or Self. A
			// cook-completed order offers the cancel button; otherwise the buttons are left as
			// they are. This reads control.OrderInfo, which each caller also passes as the
			// argument.
			if (control.OrderInfo.IsOrderManageCompleteCooK)
			{
				// 조리완료 처리된 주문
				control.btnFoodOut.Visibility = Visibility.Collapsed;
				control.btnFoodOutCancel.Visibility = Visibility.Visible;
			}
        }

		/// <summary>
		/// The menu text is hidden only for orders entered directly (no POS or receipt link), and
		/// only while IsUseMenu is off.
		/// </summary>
		private static void SetOrderMenuContent(OrderListSimpleItem control)
        {
            if (control.IsUseMenu || control.OrderInfo.OrderLinkMethod != OrderLinkMethod.Direct)
            {
                control.txtOrderMenuContent.Visibility = Visibility.Visible;
                control.txtOrderMenuContent.Text = control.OrderInfo.OrderMenuContent;
            }
            else
                control.txtOrderMenuContent.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Both paths write txtOrderDeliveryCharge with the separator format. When shown
        /// separately, a DeliveryCharge of 3000 and an OrderVat of 300 display as "3,000" and
        /// "300". When combined, TotalDeliveryCharge is shown and the VAT labels are collapsed.
        /// </summary>
        private static void SetManageVatSeparateDisplay(OrderListSimpleItem control)
        {
            if (control.IsManageVatSeparateDisplay)
            {
                control.txtOrderDeliveryCharge.Text = control.OrderInfo.DeliveryCharge.ToString("###,###;###,###;0");
                control.txtOrderVatTitle.Visibility = Visibility.Visible;
                control.txtOrderVat.Visibility = Visibility.Visible;
                control.txtOrderVat.Text = control.OrderInfo.OrderVat.ToString("###,###;###,###;0");
                control.txtOrderVatWon.Visibility = Visibility.Visible;
            }
            else
            {
                control.txtOrderDeliveryCharge.Text = control.OrderInfo.TotalDeliveryCharge.ToString("###,###;###,###;0");
                control.txtOrderVatTitle.Visibility = Visibility.Collapsed;
                control.txtOrderVat.Visibility = Visibility.Collapsed;
                control.txtOrderVatWon.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows the call-cancel text and an enabled action combo filled from
        /// OrderListActionComboBoxItems, but only for a Call order with the setting on. In every
        /// other case it changes nothing, so hiding these controls is left to OrderInfoChanged.
        /// </summary>
        private static void SetUseManageShopOrderChange(OrderListSimpleItem control)
        {
            if (control.OrderInfo.OrderState == OrderState.Call && control.IsUseManageShopOrderChange)
            {
                control.txtOrderCallCancelText.Visibility = Visibility.Visible;
                control.cbOrderAction.Visibility = Visibility.Visible;
                control.cbOrderAction.IsEnabled = true;

                control.cbOrderAction.ItemsSource = control.OrderInfo.OrderListActionComboBoxItems;
			}
        }

        private static void SetManageAssignCallShowYn(OrderListSimpleItem control, OrderInfo orderInfo)
        {
            // With the setting on, a forced-dispatch order in a state other than Call, Hold,
            // Complete and PickUp gets the forced-dispatch label in the second step. With the
            // setting off, or for an order that is not forced, txtState02 is left untouched.
            if (control.IsManageAssignCallShowYn)
            {
                if (!orderInfo.OrderAssignCallYn)
                    return;

                switch (orderInfo.OrderState)
                {
                    case OrderState.Call:
                    case OrderState.Hold:
                    case OrderState.Complete:
                    case OrderState.PickUp:
                        return;
                }

                control.txtState02.Text = "강제배차";
            }
        }

        private static void SetManageSupportFundShowYn(OrderListSimpleItem control)
        {
            // The fund block shows only when the setting is on and the shop and company funds add
            // up to more than zero, for example 1000 + 0. The text comes already formatted from
            // CombineSupportFundString.
            if (control.IsManageSupportFundShowYn &&
                0 < control.OrderInfo.OrderShopSupportFund + control.OrderInfo.OrderCompanySupportFund)
            {
                control.txtOrderSupportFundTitle.Visibility = Visibility.Visible;
                control.txtOrderSupportFund.Visibility = Visibility.Visible;
                control.txtOrderSupportFund.Text = control.OrderInfo.CombineSupportFundString;
            }
            else
            {
                control.txtOrderSupportFundTitle.Visibility = Visibility.Collapsed;
                control.txtOrderSupportFund.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// MemoMoreClick is raised with null event args when the memo button is pressed.
        /// </summary>
        public event EventHandler MemoMoreClick;
        /// <summary>
        /// Reports the action combo opening its drop-down with true and closing it with false.
        /// </summary>
        public event OrderActionDropDownEventHandler OrderActionDropDownEvent;


        /// <summary>
        /// InitializeComponent has to run first so the named XAML elements exist before any
        /// property callback writes to them.
        /// </summary>
        public OrderListSimpleItem(ListBox owner)
        {
            this.InitializeComponent();

            Owner = owner;
        }

        private void btnOrderAction_Click(object sender, RoutedEventArgs e)
        {
            // Selecting the row in the owner first makes the list's selection match the clicked
            // order before the command runs.
            Owner.SelectedItem = DataContext;

            OrderListCommand cmd = new OrderListCommand();
            // Uses the type stored by the last OrderInfoChanged, so the click acts on the state
            // the row was drawn for.
            cmd.Type = OrderReceiveListCommandType;
            cmd.Order = OrderInfo;

            // The log line is written even when Command is null, in which case the click only
            // selects the row.
            Common.Logger.Info(string.Format("btnOrderAction_Click, Command : {0}, OrderInfo : {1}", Command, OrderInfo));

            if (Command != null)
                Command.Execute(cmd);
        }
        private void btnGroupOrderAction_Click(object sender, RoutedEventArgs e)
        {
            Owner.SelectedItem = DataContext;

            OrderListCommand cmd = new OrderListCommand();
            cmd.Order = OrderInfo;
            // The group button always sends GroupOrderReceive, whatever type is stored in the
            // field.
            cmd.Type = OrderReceiveListCommandType.GroupOrderReceive;

            Common.Logger.Info(string.Format("btnGroupOrderAction_Click, Command : {0}, OrderInfo : {1}", Command, OrderInfo));

            if (Command != null)
                Command.Execute(cmd);
        }
        private void btnFoodOut_Click(object sender, RoutedEventArgs e)
        {
            Owner.SelectedItem = DataContext;

            OrderListCommand cmd = new OrderListCommand();
            cmd.Order = OrderInfo;
            // Asks the command handler to mark the order's food as out. SetFoodOutButton decides
            // when this button is visible.
            cmd.Type = OrderReceiveListCommandType.FoodOut;

            Common.Logger.Info(string.Format("btnFoodOut_Click, OrderInfo : {0}, Command : {1}", OrderInfo, Command));

            if (Command != null)
                Command.Execute(cmd);
        }


        private void btnFoodOutCancel_Click(object sender, RoutedEventArgs e)
        {
            Owner.SelectedItem = DataContext;

            OrderListCommand cmd = new OrderListCommand();
            cmd.Order = OrderInfo;
            // Sends the reverse of the food-out action for an order already flagged as
            // cook-complete.
            cmd.Type = OrderReceiveListCommandType.FoodOutCancel;

            Common.Logger.Info(string.Format("btnFoodOutCancel_Click, OrderInfo : {0}, Command : {1}", OrderInfo, Command));

            if (Command != null)
                Command.Execute(cmd);

        }

        private void cbOrderAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Owner.SelectedItem = DataContext;

            ComboBox cb = sender as ComboBox;
            OrderListCommand cmd = new OrderListCommand();

            // The combo items are cast to OrderState, so OrderListActionComboBoxItems must hold
            // OrderState values.
            OrderState selectedState = (OrderState)cb.SelectedItem;

            Common.Logger.Info(string.Format("cbOrderAction_SelectionChanged, OrderInfo : {0}, Command : {1}", OrderInfo, Command));

            #region 같은 동작을 다시 고른 경우 선택 초기화

            if (cb != null)
            {
                // When the selected item and the selected value give the same text, the selection
                // is cleared and no command is sent.
                if (cb.SelectedItem != null && cb.SelectedValue != null &&
                    cb.SelectedItem.ToString() == cb.SelectedValue.ToString())
                {

                    // The handler is detached during the reset because clearing the selection
                    // raises SelectionChanged again, which would re-enter this method. It is
                    // attached again right after.
                    cb.SelectionChanged -= new SelectionChangedEventHandler(cbOrderAction_SelectionChanged);

                    cb.SelectedItem = null;
                    cb.SelectedValue = null;
                    cb.SelectedIndex = -1;

                    cb.SelectionChanged += new SelectionChangedEventHandler(cbOrderAction_SelectionChanged);

                    return;
                }
            }

            #endregion

            if (Command != null)
            {
                cmd.Order = OrderInfo;
                // SetOrderStateToCommandType turns the chosen state into the command's type, so a
                // combo choice does not use the type stored for the main button.
                cmd.SetOrderStateToCommandType(selectedState);
                Command.Execute(cmd);
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            Owner.SelectedItem = DataContext;

            OrderListCommand cmd = new OrderListCommand();
            cmd.Order = OrderInfo;
            // Asks the command handler to print this order's receipt.
            cmd.Type = OrderReceiveListCommandType.PrintOrderReceipt;

            Common.Logger.Info(string.Format("btnPrint_Click, OrderInfo : {0}, Command : {1}", OrderInfo, Command));

            if (Command != null)
                Command.Execute(cmd);
        }

        private void MemoMoreButton_Click(object sender, RoutedEventArgs e)
        {
            Owner.SelectedItem = DataContext;
            // Only raises MemoMoreClick for this row. No command is sent.
            MemoMoreClick?.Invoke(this, null);
        }

        public void Dispose()
        {
            // Only MemoMoreClick is cleared, which releases its subscribers.
            // OrderActionDropDownEvent and the Command value stay as they are.
            MemoMoreClick = null;
        }

        private void cbOrderAction_DropDownOpened(object sender, EventArgs e)
        {
            // Raised when the combo opens, passing true.
            OrderActionDropDownEvent?.Invoke(true);
        }

        private void cbOrderAction_DropDownClosed(object sender, EventArgs e)
        {
            // Raised when the combo closes, passing false, so that listeners can pair it with the
            // opening call.
            OrderActionDropDownEvent?.Invoke(false);
        }
    }
}
