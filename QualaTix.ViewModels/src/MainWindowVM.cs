using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using QualaTix.Assist;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Interwork.Models;
using QualaTix.Models;
using QualaTix.Mqtt;
using QualaTix.ViewModels.Properties;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// The main window after sign-in. It answers the requests the other view models send through
    /// RequestMainWindowVM: it hosts the selected page, shows the message box, the toast, notices
    /// and messenger messages, and opens the windows asked for by name through ShowWindowCommand.
    /// </summary>
    public class MainWindowVM : BaseViewModel
    {
        #region Variable

        BaseViewModel _SelectedViewModel;
        bool _IsShowMessageBox;
        string _MessageBoxMessage;
        string _MessageBoxCaption;
        bool _IsShowToastPopup;
        ToastPopupType _ToastPopupType;
        string _ToastMessage;
        bool _IsShowMessengerMessage;
        ChatItem _MessengerMessage;
        TodayTotalOrder _TodayTotalOrder;
        InterworkReceiveStatus _InterworkReceiveStatus;
        string _WmCopyDataText;
        bool _isStarted;
        ICommand _ShowWindowCommand;

        readonly ObservableCollection<BaseViewModel> _ViewModels = new ObservableCollection<BaseViewModel>();

        #endregion

        #region Property

        /// <summary>
        /// 한 번 연 화면들 (다시 열면 같은 인스턴스를 다시 선택)
        /// </summary>
        public ObservableCollection<BaseViewModel> ViewModels => _ViewModels;

        /// <summary>
        /// 현재 표시중인 화면
        /// </summary>
        public BaseViewModel SelectedViewModel
        {
            get => _SelectedViewModel;
            set
            {
                _SelectedViewModel = value;
                OnPropertyChanged(nameof(SelectedViewModel));
            }
        }

        public bool IsShowMessageBox
        {
            get => _IsShowMessageBox;
            set
            {
                _IsShowMessageBox = value;
                OnPropertyChanged(nameof(IsShowMessageBox));
            }
        }

        public string MessageBoxMessage
        {
            get => _MessageBoxMessage;
            set
            {
                _MessageBoxMessage = value;
                OnPropertyChanged(nameof(MessageBoxMessage));
            }
        }

        public string MessageBoxCaption
        {
            get => _MessageBoxCaption;
            set
            {
                _MessageBoxCaption = value;
                OnPropertyChanged(nameof(MessageBoxCaption));
            }
        }

        /// <summary>
        /// 토스트 표시 (false에서 true로 바뀔 때마다 한 번 표시)
        /// </summary>
        public bool IsShowToastPopup
        {
            get => _IsShowToastPopup;
            set
            {
                _IsShowToastPopup = value;
                OnPropertyChanged(nameof(IsShowToastPopup));
            }
        }

        public ToastPopupType ToastPopupType
        {
            get => _ToastPopupType;
            set
            {
                _ToastPopupType = value;
                OnPropertyChanged(nameof(ToastPopupType));
            }
        }

        public string ToastMessage
        {
            get => _ToastMessage;
            set
            {
                _ToastMessage = value;
                OnPropertyChanged(nameof(ToastMessage));
            }
        }

        public bool IsShowMessengerMessage
        {
            get => _IsShowMessengerMessage;
            set
            {
                _IsShowMessengerMessage = value;
                OnPropertyChanged(nameof(IsShowMessengerMessage));
            }
        }

        /// <summary>
        /// 메신저 알림으로 표시할 메시지
        /// </summary>
        public ChatItem MessengerMessage
        {
            get => _MessengerMessage;
            set
            {
                _MessengerMessage = value;
                OnPropertyChanged(nameof(MessengerMessage));
            }
        }

        /// <summary>
        /// 상단 금일 주문 합계
        /// </summary>
        public TodayTotalOrder TodayTotalOrder
        {
            get => _TodayTotalOrder;
            set
            {
                _TodayTotalOrder = value;
                OnPropertyChanged(nameof(TodayTotalOrder));
            }
        }

        /// <summary>
        /// 외부 주문 연동 수신 상태
        /// </summary>
        public InterworkReceiveStatus InterworkReceiveStatus
        {
            get => _InterworkReceiveStatus;
            set
            {
                _InterworkReceiveStatus = value;
                OnPropertyChanged(nameof(InterworkReceiveStatus));
            }
        }

        /// <summary>
        /// 접수 대기 중인 신규 오더 수
        /// </summary>
        public int OrderReceiveCount => BrideVexCore.Instance.OrderReceiveList.Count;

        /// <summary>
        /// 읽지 않은 메시지 수
        /// </summary>
        public int ChattingCount => BrideVexCore.Instance.ChattingCount;

        public DeliveryCallTrafficData DeliveryCallTrafficData => BrideVexCore.Instance.DeliveryCallTrafficData;

        /// <summary>
        /// 다른 프로그램이 WM_COPYDATA로 보낸 텍스트 (화면의 txtWmCopyDataText가 넘겨줌)
        /// </summary>
        public string WmCopyDataText
        {
            get => _WmCopyDataText;
            set
            {
                _WmCopyDataText = value;
                // Nothing raises PropertyChanged here. Each value set is handed to Core together
                // with the current IsUseSncDeliveryShop setting.
                BrideVexCore.Instance.RegisterWmCopyData(value, Settings.Default.IsUseSncDeliveryShop);
            }
        }

        /// <summary>
        /// "Show" + 창 이름으로 창을 엽니다. 예: "ShowWidgetWindow" → WidgetWindowVM
        /// </summary>
        public ICommand ShowWindowCommand => _ShowWindowCommand ?? (_ShowWindowCommand = new RelayCommand<string>(ShowWindowAction));

        #endregion

        #region Constructor

        public MainWindowVM()
        {
            // These are static events. Dispose removes every handler; otherwise a closed main
            // window would keep answering requests.
            RequestMainWindowVM.OnSelectedShowViewModel += RequestMainWindowVM_OnSelectedShowViewModel;
            RequestMainWindowVM.OnMainWindowVMPropertyChange += RequestMainWindowVM_OnMainWindowVMPropertyChange;
            RequestMainWindowVM.OnUpdateIncome += RequestMainWindowVM_OnUpdateIncome;
            RequestMainWindowVM.OnShowMessageBox += RequestMainWindowVM_OnShowMessageBox;
            RequestMainWindowVM.OnShowNotice += RequestMainWindowVM_OnShowNotice;
            RequestMainWindowVM.OnShowMessengerMessage += RequestMainWindowVM_OnShowMessengerMessage;
            RequestMainWindowVM.OnShowCardDeposit += RequestMainWindowVM_OnShowCardDeposit;
            RequestMainWindowVM.OnShowToastPopup += RequestMainWindowVM_OnShowToastPopup;
            RequestMainWindowVM.OnReflash += RequestMainWindowVM_OnReflash;
            RequestMainWindowVM.OnDispose += RequestMainWindowVM_OnDispose;

            // Core requests are raised on any thread; they are handed on through
            // RequestMainWindowVM, which runs them on the UI thread.
            BrideVexCore.Instance.OnRequestShowMessage += Core_OnRequestShowMessage;
            BrideVexCore.Instance.OnRequestShowOrderReceiveMain += Core_OnRequestShowOrderReceiveMain;
            BrideVexCore.Instance.OnRequestRefresh += Core_OnRequestRefresh;
            BrideVexCore.Instance.OnRequestShowUnpayCashMeaage += Core_OnRequestShowUnpayCashMeaage;
            BrideVexCore.Instance.OnRequestShowInterworkReceiveStatus += Core_OnRequestShowInterworkReceiveStatus;
            BrideVexCore.Instance.OnAuthenticationExpired += Core_OnAuthenticationExpired;

            // The pages read the shop's settings and delivery traffic (pickup times, receive
            // forbid), which sign-in does not load.
            try
            {
                BrideVexCore.Instance.GetTotalShopInfo();
            }
            catch (RestApiException e)
            {
                Logger.Error("상점 정보 조회 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
                // A failure is shown, but the window still opens, so ShopInfo may be missing
                // afterwards. The code below reads it through ?.
                RequestMainWindowVM_OnShowMessageBox(this, e.Message, "상점 정보 조회 오류");
            }
            catch (Exception e)
            {
                Logger.Error("상점 정보 조회 오류 : {0}", e.ToString());
                RequestMainWindowVM_OnShowMessageBox(this, Resources.SystemErrorMessage, "상점 정보 조회 오류");
            }

            // 외부 주문 연동의 이벤트는 메인창이 열려 있는 동안만 받습니다.
            BrideVexCore.Instance.InitializationInterwork();
            // This runs after the shop info is read, because the Eltima and Baemin connects take
            // their name, code and sign key from ShopInfo.
            StartInterwork();

            // The saved alarm and voice choices, which PlaySound reads for pushes and messages.
            MainSettingVM.SetSoundSettings();
            // This also runs after the shop info, which supplies the broker login. It runs after
            // the sound settings too, so a push arriving right after connecting already plays with
            // the saved choices.
            StartMqtt();

            // This is the first page shown. SelectShowViewModel creates it.
            SelectShowViewModel(typeof(OrderReceiveListMainVM), null);
        }

        #endregion

        #region Override from BaseViewModel

        public override void AcyncInitializeData()
        {
            base.AcyncInitializeData();

            // Runs again whenever the window is selected; the start-up popups open once.
            if (_isStarted) return;
            _isStarted = true;

            UpdateIncome();

            // With no ShopInfo or no popup list the count is null and the test is false. Once
            // TodayNoShowDate is today, the popup is skipped for the rest of the day.
            if (ShopInfo?.Advertise?.MainPopupList?.Count > 0 && Settings.Default.TodayNoShowDate.Date != DateTime.Today)
            {
                WindowManager.RequestShowWindow(typeof(AdvertisePopupWindowVM), typeof(MainWindowVM), false);
            }
        }

        protected override void ButtonAction(string obj)
        {
            base.ButtonAction(obj);

            if (obj == "MessageBoxOk")
            {
                IsShowMessageBox = false;
                return;
            }

            if (obj == "MessengerMessageClose")
            {
                IsShowMessengerMessage = false;
                return;
            }

            if (obj == "MessengerMessage")
            {
                IsShowMessengerMessage = false;
                // A chat room index opens that room. With no message or no room index, "MenuClick"
                // is passed, the same string a menu click passes.
                SelectShowViewModel(typeof(MessageMainVM), MessengerMessage?.ChattingRoomFromIdx ?? "MenuClick");
                return;
            }

            // 메뉴 버튼: 화면 이름 (예: "OrderReceiveListMain")
            var pageType = FindViewModelType(obj);
            if (pageType != null)
            {
                SelectShowViewModel(pageType, pageType == typeof(MessageMainVM) ? "MenuClick" : null);
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            RequestMainWindowVM.OnSelectedShowViewModel -= RequestMainWindowVM_OnSelectedShowViewModel;
            RequestMainWindowVM.OnMainWindowVMPropertyChange -= RequestMainWindowVM_OnMainWindowVMPropertyChange;
            RequestMainWindowVM.OnUpdateIncome -= RequestMainWindowVM_OnUpdateIncome;
            RequestMainWindowVM.OnShowMessageBox -= RequestMainWindowVM_OnShowMessageBox;
            RequestMainWindowVM.OnShowNotice -= RequestMainWindowVM_OnShowNotice;
            RequestMainWindowVM.OnShowMessengerMessage -= RequestMainWindowVM_OnShowMessengerMessage;
            RequestMainWindowVM.OnShowCardDeposit -= RequestMainWindowVM_OnShowCardDeposit;
            RequestMainWindowVM.OnShowToastPopup -= RequestMainWindowVM_OnShowToastPopup;
            RequestMainWindowVM.OnReflash -= RequestMainWindowVM_OnReflash;
            RequestMainWindowVM.OnDispose -= RequestMainWindowVM_OnDispose;

            BrideVexCore.Instance.OnRequestShowMessage -= Core_OnRequestShowMessage;
            BrideVexCore.Instance.OnRequestShowOrderReceiveMain -= Core_OnRequestShowOrderReceiveMain;
            BrideVexCore.Instance.OnRequestRefresh -= Core_OnRequestRefresh;
            BrideVexCore.Instance.OnRequestShowUnpayCashMeaage -= Core_OnRequestShowUnpayCashMeaage;
            BrideVexCore.Instance.OnRequestShowInterworkReceiveStatus -= Core_OnRequestShowInterworkReceiveStatus;
            BrideVexCore.Instance.OnAuthenticationExpired -= Core_OnAuthenticationExpired;

            // Interwork ends with the main window, matching InitializationInterwork in the
            // constructor.
            BrideVexCore.Instance.DisposeInterworkAll();

            foreach (var viewModel in ViewModels)
            {
                viewModel.Dispose();
            }

            // Sign-out and an expired sign-in end the push client with the main window, after the
            // pages have let go of it; the next sign-in starts a new one.
            BrideVexCore.Instance.MqttClient?.Dispose();
            BrideVexCore.Instance.MqttClient = null;
        }

        #endregion

        #region RequestMainWindowVM

        private void RequestMainWindowVM_OnSelectedShowViewModel(object sender, Type viewModelType, object parameter = null)
        {
            SelectShowViewModel(viewModelType, parameter);
        }

        private void RequestMainWindowVM_OnMainWindowVMPropertyChange(object sender)
        {
            // These properties read Core directly and have no setter, so the menu only updates
            // when they are announced here.
            OnPropertyChanged(nameof(OrderReceiveCount));
            OnPropertyChanged(nameof(ChattingCount));
            OnPropertyChanged(nameof(DeliveryCallTrafficData));
            OnPropertyChanged(nameof(ShopInfo));
        }

        private void RequestMainWindowVM_OnUpdateIncome(object sender)
        {
            UpdateIncome();
        }

        private void RequestMainWindowVM_OnShowMessageBox(object sender, string message, string caption)
        {
            MessageBoxCaption = caption;
            MessageBoxMessage = message;
            // Caption and message are set first so the box opens with the new text.
            IsShowMessageBox = true;
        }

        private void RequestMainWindowVM_OnShowNotice(object sender, Notice notice)
        {
            WindowManager.RequestShowWindowWithParameter(typeof(NoticeWindowVM), notice);
        }

        private void RequestMainWindowVM_OnShowMessengerMessage(object sender, ChatItem chatItem)
        {
            MessengerMessage = chatItem;
            IsShowMessengerMessage = true;
        }

        private void RequestMainWindowVM_OnShowCardDeposit(object sender)
        {
            WindowManager.RequestShowWindow(typeof(CashChargeMethodCardWindowVM), typeof(MainWindowVM), true);
        }

        private void RequestMainWindowVM_OnShowToastPopup(object sender, ToastPopupType toastPopupType, string message)
        {
            ToastPopupType = toastPopupType;
            ToastMessage = message;
            // The view starts the fade each time this turns true.
            IsShowToastPopup = false;
            IsShowToastPopup = true;
        }

        private void RequestMainWindowVM_OnReflash(object sender)
        {
            (SelectedViewModel as IReflash)?.Reflash();
        }

        private void RequestMainWindowVM_OnDispose(object sender)
        {
            // Handlers are removed before the window closes, so no further request reaches a
            // closing window.
            Dispose();
            WindowClose();
        }

        #endregion

        #region BrideVexCore

        private void Core_OnRequestShowMessage(object sender, string message, string caption)
        {
            RequestMainWindowVM.RequestShowMessageBox(sender, message, caption);
        }

        private void Core_OnRequestShowOrderReceiveMain(object sender, EventArgs e)
        {
            RequestMainWindowVM.RequestSelectedShowViewModel(this, typeof(OrderReceiveMainVM));
        }

        private void Core_OnRequestRefresh(object sender, EventArgs e)
        {
            RequestMainWindowVM.RequestReflash(this);
        }

        private void Core_OnRequestShowUnpayCashMeaage(object sender, EventArgs e)
        {
            // Invoke blocks Core's thread until the window request has run on the UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() => WindowManager.RequestShowWindow(typeof(UnpayCashWindowVM), typeof(MainWindowVM), true));
        }

        private void Core_OnRequestShowInterworkReceiveStatus(object sender, InterworkReceiveStatus status)
        {
            InterworkReceiveStatus = status;
        }

        /// <summary>
        /// The server no longer accepts the sign-in: back to the login window, once.
        /// </summary>
        private void Core_OnAuthenticationExpired(object sender, EventArgs e)
        {
            // The handler is removed before anything else, so an expiry raised after this point
            // opens no second login window.
            BrideVexCore.Instance.OnAuthenticationExpired -= Core_OnAuthenticationExpired;

            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // The login window opens with no owner before the main window is disposed and
                // closed.
                WindowManager.RequestShowWindow(typeof(LoginWindowVM), null, false);
                RequestMainWindowVM.RequestDispose(this);
            });
        }

        #endregion

        #region Private Function

        /// <summary>
        /// Starts what the saved settings turn on: the settings pages connect only when a value
        /// changes, so after sign-in the receipt printers, the print interwork's ports (virtual
        /// port, HHD, Eltima), the CID device, Baemin and the KT call manager are set up here. A
        /// part that fails is logged and the others still start.
        /// </summary>
        private void StartInterwork()
        {
            var settings = Settings.Default;
            var core = BrideVexCore.Instance;
            var orderInterwork = core.OrderInterwork;
            // A failing connect is logged without stopping the connects after it.
            void Start(string name, Action action)
            {
                try { action(); }
                catch (Exception e) { Logger.Error("{0} 연결 오류 : {1}", name, e.Message); }
            }

            // The printer lists are built first; the slots below take the saved printer infos.
            PrintSettingVM.SetPrinterInfoLists();

            // The four slots of each kind are handed over whether or not print interwork is on.
            // Only the connects below depend on IsUseInterworkPrint.
            orderInterwork.SetVirtualPortInterworks(new List<InterworkPrinterInfo> { settings.VirtualPrinterInfo01, settings.VirtualPrinterInfo02, settings.VirtualPrinterInfo03, settings.VirtualPrinterInfo04 });
            orderInterwork.SetSerialMonitoringInterwork(InterworkType.HHD, new List<InterworkPrinterInfo> { settings.HhdPrinterInfo01, settings.HhdPrinterInfo02, settings.HhdPrinterInfo03, settings.HhdPrinterInfo04 });
            orderInterwork.SetSerialMonitoringInterwork(InterworkType.Eltima, new List<InterworkPrinterInfo> { settings.EltimaPrinterInfo01, settings.EltimaPrinterInfo02, settings.EltimaPrinterInfo03, settings.EltimaPrinterInfo04 });
            if (settings.IsUseInterworkPrint)
            {
                if (orderInterwork.CheckVirtualPortInstalled())
                    Start("가상포트", orderInterwork.ConnectVirtualPort);
                if (orderInterwork.CheckSerialMonitoringInstalled(InterworkType.Eltima))
                    Start("시리얼 모니터(Eltima)", () => orderInterwork.ConnectSerialMonitoring(InterworkType.Eltima, ShopInfo?.EltimaName, ShopInfo?.EltimaCode));
                if (orderInterwork.CheckSerialMonitoringInstalled(InterworkType.HHD))
                    Start("HHD 시리얼 모니터링", () => orderInterwork.ConnectSerialMonitoring(InterworkType.HHD, null, null));
            }

            if (settings.IsUseCIDEquipment)
                Start("CID", () => orderInterwork.ConnectCid(settings.CIDEquipmentPort, settings.CIDEquipmentTarget));
            // Baemin is skipped without a sign key, even when the setting is on.
            if (settings.IsUseInterworkBaemin && !string.IsNullOrEmpty(ShopInfo?.BaeminSignKey))
                Start("배달의 민족", () => orderInterwork.ConnectBaemin(ShopInfo.BaeminSignKey));

            // The KT call manager helper runs with its settings page: the settings window opens on
            // that page when it is on, and is kept to be shown when asked for.
            if (settings.IsUseKTCallManager)
                Start("KT 통화매니저", () => ViewModels.Add(new SettingMainVM()));
        }

        /// <summary>
        /// Creates the push client with the broker login the sign-in returned and connects it in
        /// the background; pushes are handled here, and the messenger page takes its messages. The
        /// shop listens on its own ShopIdx as topic (the server sends no topic names).
        /// </summary>
        private void StartMqtt()
        {
            // There is one client per sign-in. Dispose clears MqttClient, so only a new main
            // window after sign-out or expiry creates another.
            if (BrideVexCore.Instance.MqttClient != null) return;

            var mqttInfo = ShopInfo?.Mqtt;
            // Without ShopInfo, every field here is null.
            var client = new TalviRelMqttClient
            {
                Id = mqttInfo?.User,
                Password = mqttInfo?.Password,
                ShopIdx = ShopInfo?.ShopIdx,
                Topic = new[] { ShopInfo?.ShopIdx },
            };
            client.OnMqttLogEvent += (sender, logLevel, message) => Logger.SetLog(logLevel, "{0}", message);
            client.OnMqttMessageEvent += MqttClient_OnMqttMessageEvent;
            // The client is stored before connecting, so Dispose can end it even while Connect is
            // still running.
            BrideVexCore.Instance.MqttClient = client;

            // Connect runs off the UI thread. A failure is only logged, and nothing here tries
            // again.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    client.Connect(mqttInfo?.BrokerUrls);
                }
                catch (Exception e)
                {
                    Logger.Error("MQTT 연결 오류 : {0}", e.Message);
                }
            });
        }

        /// <summary>
        /// A push on the shop's topic, {"meta":{"action":...},"data":...}. MESSAGE is shown by
        /// MessageMainVM and only counted here. The other actions are named after the events the
        /// program has sounds and windows for: SoundType's members in upper snake case (ORDER_EDIT,
        /// CALL_COMPLETE, NEW_NOTICE, RECEIVE_FORBID, NOT_ENOUGH_CASH, ...), ORDER_PAYMENT_CANCEL,
        /// and CASH_MOVE / FOOD_COST with an MqttAlarm. An order event (data.orderIdx) reads today's
        /// orders again and keeps the pushed order in NotifyOrderInfo for its window.
        /// </summary>
        private void MqttClient_OnMqttMessageEvent(object sender, string message)
        {
            try
            {
                var jtoken = JToken.Parse(message);
                // A push without meta or meta.action throws and is logged below. ToUpper lets the
                // names below match in any letter case.
                var action = jtoken["meta"]["action"].ToString().ToUpper();
                var dataObj = jtoken["data"];
                var core = BrideVexCore.Instance;
                // Actions without a sound of their own give None.
                Enum.TryParse(action.Replace("_", string.Empty), true, out SoundType soundType);
                OrderInfo orderInfo = null;
                bool isOrderEvent = false;
                Type windowType = null;
                object parameter = null;

                // MESSAGE, CASH_MOVE and FOOD_COST are matched by name before SoundType, so they
                // never count as order events. They still play a sound below if the action names a
                // SoundType.
                if (action == "MESSAGE")
                {
                    core.ChattingCount++;
                }
                else if (action == "CASH_MOVE" || action == "FOOD_COST")
                {
                    core.ShowMqttAlarm = JTokenConverter<MqttAlarm>.Convert(dataObj);
                    windowType = action == "CASH_MOVE" ? typeof(CashMoveAlarmWindowVM) : typeof(FoodCostAlarmWindowVM);
                }
                else if (soundType == SoundType.NewNotice)
                {
                    parameter = JTokenConverter<Notice>.Convert(dataObj);
                    windowType = typeof(NoticeWindowVM);
                }
                else if (soundType == SoundType.ReceiveForbid)
                {
                    core.DeliveryCallTrafficData = JTokenConverter<DeliveryCallTrafficData>.Convert(dataObj);
                    core.OnShopReceiveCallForbidEvent(core.DeliveryCallTrafficData);
                }
                else if (soundType == SoundType.NotEnoughCash)
                {
                    windowType = typeof(NotEnoughCashWindowVM);
                }
                else if (soundType != SoundType.None || action == "ORDER_PAYMENT_CANCEL")
                {
                    isOrderEvent = true;
                    // With no orderIdx, or no matching order, orderInfo stays null. The sound
                    // still plays and the lists refresh, but no window opens.
                    orderInfo = core.GetOrderList().FirstOrDefault(item => item.OrderIdx == dataObj?["orderIdx"]?.ToString());
                    if (orderInfo != null && (soundType == SoundType.OrderEdit || action == "ORDER_PAYMENT_CANCEL"))
                    {
                        core.NotifyOrderInfo = orderInfo;
                        parameter = orderInfo;
                        windowType = soundType == SoundType.OrderEdit ? typeof(OrderModifyNotifyWindowVM) : typeof(OrderPaymentCancelNotifyWindowVM);
                    }
                }
                else
                {
                    Logger.Warning("처리하지 않는 MQTT 메시지 : {0}", message);
                    // Returning here skips the sound and the screen refresh, so an unknown action
                    // changes nothing.
                    return;
                }

                Logger.Info("MQTT 수신 [{0}] 알림 : {1}, OrderIdx : {2}", action, soundType, orderInfo?.OrderIdx);
                if (soundType != SoundType.None)
                {
                    core.PlaySound(Settings.Default.SoundVolumeType, soundType, orderInfo);
                }

                // This is still the push thread. ShowMqttPush reaches the UI thread through
                // RequestMainWindowVM and the dispatcher.
                ShowMqttPush(isOrderEvent, windowType, parameter);
            }
            catch (RestApiException e)
            {
                Logger.Error("MQTT 메시지 처리 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
            }
            catch (Exception e)
            {
                Logger.Error("MQTT 메시지 처리 오류 : {0}", e.ToString());
            }
        }

        /// <summary>
        /// The screen side of a push, on the UI thread: the menu counts, after an order event the
        /// shown page's list and today's totals, and the push's window.
        /// </summary>
        private void ShowMqttPush(bool isOrderEvent, Type windowType, object parameter)
        {
            // Every handled push announces the counts, for example ChattingCount after MESSAGE.
            RequestMainWindowVM.RequestMainWindowVMPropertyChange(this);
            if (isOrderEvent)
            {
                RequestMainWindowVM.RequestReflash(this);
                RequestMainWindowVM.RequestUpdateIncome(this);
            }

            if (windowType == null) return;

            // The windows merge a parameter into one already open (App: notices by NoticeSeq,
            // order notices by OrderIdx); the alarm windows read Core's ShowMqttAlarm.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (parameter != null)
                    WindowManager.RequestShowWindowWithParameter(windowType, parameter);
                else
                    WindowManager.RequestShowWindow(windowType, typeof(MainWindowVM), false);
            });
        }

        /// <summary>
        /// 화면을 찾거나 만들어 선택하고, 나머지 화면은 선택 해제합니다.
        /// </summary>
        private void SelectShowViewModel(Type viewModelType, object parameter)
        {
            // There is at most one page per exact type; a derived type counts as a different page.
            var viewModel = ViewModels.FirstOrDefault(item => item.GetType() == viewModelType);

            foreach (var item in ViewModels)
            {
                // Every other page is cleared, leaving only the chosen page selected.
                if (item != viewModel) item.IsSelected = false;
            }

            if (viewModel == null)
            {
                // A new page selects itself in its constructor.
                viewModel = (BaseViewModel)Activator.CreateInstance(viewModelType);
                ViewModels.Add(viewModel);
            }
            else
            {
                viewModel.IsSelected = true;
            }

            SelectedViewModel = viewModel;

            // Only the messenger page uses the parameter, and only as a string; other pages ignore
            // it.
            if (viewModel is MessageMainVM messageMainVM && parameter is string userIdx)
            {
                messageMainVM.ShowChattingMessageToUserIdx(userIdx);
            }

            // The menu counts are announced after every page change.
            RequestMainWindowVM_OnMainWindowVMPropertyChange(this);
        }

        private void ShowWindowAction(string obj)
        {
            // "Show" is four characters, so "ShowWidgetWindow".Substring(4) is "WidgetWindow",
            // which is looked up as WidgetWindowVM.
            if (string.IsNullOrEmpty(obj) || !obj.StartsWith("Show")) return;

            var windowType = FindViewModelType(obj.Substring(4));
            if (windowType == null) return;

            // The widget stays up while the main window is minimized, so it has no owner.
            WindowManager.RequestShowWindow(windowType, windowType == typeof(WidgetWindowVM) ? null : typeof(MainWindowVM), false);
        }

        private static Type FindViewModelType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;

            // Only this assembly and namespace are searched, and the name must match the class
            // name exactly once "VM" is added.
            var type = typeof(MainWindowVM).Assembly.GetType(typeof(MainWindowVM).Namespace + "." + name + "VM");
            // A name that resolves to MainWindowVM, or to a type that is not a BaseViewModel,
            // gives null, so no button opens a second main window. Pages found here are made with
            // Activator.CreateInstance, which needs a public parameterless constructor.
            return type != null && typeof(BaseViewModel).IsAssignableFrom(type) && type != typeof(MainWindowVM) ? type : null;
        }

        private void UpdateIncome()
        {
            try
            {
                // On failure, the previous totals stay shown.
                TodayTotalOrder = BrideVexCore.Instance.GetTodayTotalOrderInfo(Settings.Default.IsStatisticsIso);
            }
            catch (RestApiException e)
            {
                Logger.Error("금일 주문 합계 조회 오류 : Code : {0}, Message : {1}", e.Code, e.Message);
            }
            catch (Exception e)
            {
                Logger.Error("금일 주문 합계 조회 오류 : {0}", e.ToString());
            }
        }

        #endregion
    }
}
