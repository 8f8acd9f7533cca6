/*
 * Connects the core to an order interwork source and routes its events into orders, receipts, logs
 * and screen requests. The interwork is created on first use. InitializationInterwork attaches
 * seven handlers, and DisposeInterworkAll removes them, disposes the instance and drops it, so the
 * two calls must be paired. Phone orders get the saved customer's address and are queued on the
 * dispatcher thread for the receive screen. Receipt data is registered as an order; for a virtual
 * port, the port is drained first and the bytes are then printed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json.Linq;
using QualaTix.Common;
using QualaTix.Core.Properties;
using QualaTix.Interwork;
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.Core
{
    public partial class BrideVexCore : NotifyPropertyChanged
    {
        #region interwork
        OrderInterwork _OrderInterwork;
        /// <summary>
        /// Lazily creates the interwork instance on first access. DisposeInterworkAll tests the
        /// field, so it never creates an instance only to dispose it.
        /// </summary>
        public OrderInterwork OrderInterwork
        {
            get
            {
                if (_OrderInterwork == null)
                {
                    _OrderInterwork = new OrderInterwork();
                }
                return _OrderInterwork;
            }
            // Assigning a new instance neither moves the old instance's subscriptions nor disposes
            // it, so InitializationInterwork must run again for the new one.
            set { _OrderInterwork = value; }
        }
        #endregion

        #region 이벤트
        public event RequestShowInterworkReceiveStatus OnRequestShowInterworkReceiveStatus;
        public event EventHandler OnRequestShowOrderReceiveMain;
        public event EventHandler OnRequestShowUnpayCashMeaage;
        public event RequestShowMessage OnRequestShowMessage;
        public event EventHandler OnRequestRefresh;
        #endregion

        #region Function
        /// <summary>
        /// 이벤트 핸들러 초기화
        /// </summary>
        public void InitializationInterwork()
        {
            // Each line goes through the property, so the first subscription creates the instance.
            // Calling this twice without DisposeInterworkAll in between attaches every handler
            // twice, and each event then runs its handler twice.
            OrderInterwork.OnConnectionChange += OrderInterwork_OnConnectionChange;
            OrderInterwork.OnInterworkOrderReceive += OrderInterwork_OnInterworkOrderReceive;
            OrderInterwork.OnInterworkReceiptOrderReceive += OrderInterwork_OnInterworkReceiptOrderEvent;
            OrderInterwork.OnInterworkOrderReceiveCallback += OrderInterwork_OnInterworkOrderReceiveCallback;
            OrderInterwork.OnInterworkOrderStateChange += OrderInterwork_OnInterworkOrderStateChange;
            OrderInterwork.OnInterworkLog += OrderInterwork_OnInterworkLog;
            OrderInterwork.OnInterworkYogiyoGetOrder += OrderInterwork_OnInterworkYogiyoGetOrder;
        }

        /// <summary>
        /// 이벤트 핸들러 제거
        /// </summary>
        public void DisposeInterworkAll()
        {
            if (_OrderInterwork != null)
            {
                // Dispose is called after every handler is removed, and the instance is dropped so
                // the next access creates a new one.
                OrderInterwork.OnConnectionChange -= OrderInterwork_OnConnectionChange;
                OrderInterwork.OnInterworkOrderReceive -= OrderInterwork_OnInterworkOrderReceive;
                OrderInterwork.OnInterworkReceiptOrderReceive -= OrderInterwork_OnInterworkReceiptOrderEvent;
                OrderInterwork.OnInterworkOrderReceiveCallback -= OrderInterwork_OnInterworkOrderReceiveCallback;
                OrderInterwork.OnInterworkOrderStateChange -= OrderInterwork_OnInterworkOrderStateChange;
                OrderInterwork.OnInterworkLog -= OrderInterwork_OnInterworkLog;
                OrderInterwork.OnInterworkYogiyoGetOrder -= OrderInterwork_OnInterworkYogiyoGetOrder;
                OrderInterwork.Dispose();
                _OrderInterwork = null;
            }
        }
        #endregion

        #region 이벤트 핸들러
        /// <summary>
        /// 인터워크 연계된 인터폰에서 오더 수신 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="orderInfo"></param>
        private void OrderInterwork_OnInterworkOrderReceive(object sender, OrderInfo orderInfo)
        {
            // inputInfo is the same object as orderInfo, so the address fields set below change
            // the order that the interwork passed in.
            var inputInfo = orderInfo;

            Customer customer = null;

            // A failed customer lookup is only logged. The order still goes to the receive list,
            // just without a stored address.
            try
            {
                customer = GetCustomerForTelNo(inputInfo.OrderDestinationTelNo);
            }
            catch (RestApiException rex)
            {
                Logger.Error("고객 정보 조회 오류 : Code : {0}, Message : {1}", rex.Code, rex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error("고객 정보 조회 오류 : {0}", ex.ToString());
            }

            // A known caller's saved address, coordinates, address code and memo overwrite the
            // order's destination fields. For example, a call from a number on file arrives with
            // that customer's road and jibun address already filled in.
            if (customer != null)
            {
                inputInfo.OrderDestinationAddressType = customer.CustomerAddressType;
                inputInfo.OrderDestinationRoadAddress = customer.CustomerRoadAddress;
                inputInfo.OrderDestinationRoadAddressSub = customer.CustomerRoadAddressSub;
                inputInfo.OrderDestinationJibunAddress = customer.CustomerJibunAddress;
                inputInfo.OrderDestinationJibunAddressSub = customer.CustomerJibunAddressSub;
                inputInfo.OrderDestinationLat = customer.CustomerLat;
                inputInfo.OrderDestinationLng = customer.CustomerLng;
                inputInfo.OrderDestinationAddressCode = customer.CustomerAddressCode;
                inputInfo.OrderDeliveryMemo = customer.CustomerMemo;
            }

            // IsChecked is set on every received order, whether or not a customer matched.
            inputInfo.IsChecked = true;

            // Invoke runs the status report, the list change and the screen request on the
            // application dispatcher's thread, and it blocks this handler until they finish.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Receiving is reported before the order is added, so the status appears ahead of
                // the receive screen.
                RequestShowInterworkReceiveStatus sireceivestatus = OnRequestShowInterworkReceiveStatus;
                if (sireceivestatus != null)
                {
                    OnRequestShowInterworkReceiveStatus(this, InterworkReceiveStatus.Receiving);
                }

                // The caller's order waits in the receive list, and the receive screen is shown.
                OrderReceiveList.Add(inputInfo);
                OnRequestShowOrderReceiveMain?.Invoke(this, EventArgs.Empty);
            }));

        }

        private void OrderInterwork_OnInterworkReceiptOrderEvent(object sender, List<CommonCode> orderReceiptPathList, string receiptString, byte[] serialData)
        {
            // Receiving is reported before the port is drained and the receipt is registered, so
            // the status is already shown while that work runs.
            RequestShowInterworkReceiveStatus receivestatus = OnRequestShowInterworkReceiveStatus;
            if (receivestatus != null)
            {
                OnRequestShowInterworkReceiveStatus(sender, InterworkReceiveStatus.Receiving);
            }

            // reader is used below for InterworkType without a null check, so the sender must be
            // an InterworkBase.
            var reader = sender as InterworkBase;
            // Both values stay empty unless a serial or virtual port source sets them, and they
            // are logged and passed to RegisterReceiptOrder as they are.
            string port = string.Empty, portProcessName = string.Empty;

            // Only serial monitoring sources (HHD, Eltima) report the printer port and the last
            // opened process name. Other source types log and register with empty strings unless
            // they are a virtual port.
            if (reader is SerialMonitoring) { 
                var serial = sender as SerialMonitoring;
                port = serial.PrinterInfo.ConnectPort;
                portProcessName = serial.LastOpenedProcessName;
            }

            
            // For a virtual port, the port becomes the virtual port name, which is also the port
            // drained below.
            if (reader.InterworkType == InterworkType.VirtualPort)
            {
                VirtualPort virtualPort = sender as VirtualPort;
                port = virtualPort.PrinterInfo.VirtualPort;

                Task.Factory.StartNew(() =>
                {
                    // count caps the drain at 500 reads, so with a 10 ms pause after each read, a
                    // continuous stream is read for about five seconds plus the time the reads
                    // take.
                    int count = 0;
                    List<byte> datalist = new List<byte>();

                    // Drains the virtual port in 10 ms steps for at most 500 reads, and stops at
                    // the first null or empty read. The task is awaited, so the drain ends before
                    // RegisterReceiptOrder below.
                    while (count < 500)
                    {
                        byte[] nextdata = GetPortData(virtualPort.PrinterInfo.VirtualPort);
                        if (nextdata == null || nextdata.Length == 0)
                        {
                            break;
                        }

                        datalist.AddRange(nextdata);
                        count++;
                        System.Threading.Thread.Sleep(10);
                    }
                    // The drained bytes replace the ones passed in with the event.
                    serialData = datalist.ToArray();
                }).Wait();
            }

            Logger.Info("[{0}]영수증 데이터 수신! Port : {1}, Program : {2}", reader.InterworkType, port, portProcessName);

            // Registration failures are only logged and shown as a status, never rethrown, so a
            // virtual port receipt is still printed after any failure.
            try
            {
                RegisterReceiptOrder(port, reader.InterworkType, portProcessName, orderReceiptPathList, serialData);
            }
            catch (RestApiException rex)
            {

                Logger.Error("영수증 오더 등록 오류 Code : {0}, Message : {1}", rex.Code, rex.Message);

                RequestShowInterworkReceiveStatus sireceivestatus = OnRequestShowInterworkReceiveStatus;
                if (sireceivestatus != null)
                {
                    // When the order registration service rejects a receipt with the code
                    // "NON_TARGET", the screen shows NonTarget instead of a rejection.
                    OnRequestShowInterworkReceiveStatus(sender, rex.Code == "NON_TARGET" ? InterworkReceiveStatus.NonTarget : InterworkReceiveStatus.RejectRegister);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("영수증 오더 등록 오류 Message : {0}", ex.ToString());

                RequestShowInterworkReceiveStatus sireceivestatus = OnRequestShowInterworkReceiveStatus;
                if (sireceivestatus != null)
                {
                    // Every exception other than RestApiException is shown as NetworkError,
                    // whatever its cause.
                    OnRequestShowInterworkReceiveStatus(sender, InterworkReceiveStatus.NetworkError);
                }
            }

            // A virtual port takes the receipt away from the printer, so it is passed on to the
            // slot's output printer, or to every set printer.
            if (reader.InterworkType == InterworkType.VirtualPort)
            {
                var printerInfo = ((VirtualPort)sender).PrinterInfo;
                // ALL_PRINTER sends the same bytes to each configured printer. Otherwise only the
                // slot's own PrinterInfo is printed to.
                if (printerInfo.OutputPort == StringDic.ALL_PRINTER)
                {
                    foreach (var setPrinterInfo in PrinterInfoLists.Values)
                        PrintSerialData(setPrinterInfo, serialData);
                }
                else
                {
                    PrintSerialData(printerInfo, serialData);
                }
            }
        }
        private bool OrderInterwork_OnInterworkOrderReceiveCallback(object sender, OrderInfo orderInfo)
        {
            // The bool from InterworkOrderAction is handed back to the interwork as the answer to
            // its callback event.
            return InterworkOrderAction(orderInfo);
        }

        private void OrderInterwork_OnInterworkOrderStateChange(object sender, OrderInfo orderInfo, OrderState orderState)
        {
            // Only orders already in OrderList are matched by OrderIdx. A state change for an
            // unknown order is dropped without a log.
            var order = OrderList.FirstOrDefault(x => x.OrderIdx == orderInfo.OrderIdx);
            if (order != null)
            {
                try
                {
                    // Failures are logged and shown as a message. API errors show the service's
                    // message, and any other error shows the generic system error text.
                    EditOrderState(order, orderState);
                }
                catch (RestApiException rex)
                {
                    Logger.Error("오더 상태 변경 오류 Code : {0}, Message : {1}", rex.Code, rex.Message);

                    RequestShowMessage showMessage = OnRequestShowMessage;
                    if (showMessage != null)
                    {
                        OnRequestShowMessage(this, rex.Message, "오더 상태 변경 오류");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("오더 상태 변경 오류 Message : {0}", ex.ToString());

                    RequestShowMessage showMessage = OnRequestShowMessage;
                    if (showMessage != null)
                    {
                        OnRequestShowMessage(this, Resources.SystemErrorMessage, "오더 상태 변경 오류");
                    }
                }
            }
        }

        

        private void OrderInterwork_OnConnectionChange(object sender, bool isConnection)
        {
            // Connection changes are only logged at debug level, and nothing else here reacts to
            // them.
            Logger.Debug("[{0}] 연결 상태 업데이트 : {1}", sender.GetType(), isConnection);
        }

        private void OrderInterwork_OnInterworkLog(object sender, LogLevel logLevel, string message)
        {
            // Interwork messages keep the log level the source gave them and get an [Interwork]
            // prefix.
            Logger.SetLog(logLevel, "[Interwork]{0}", message);
        }


        private void OrderInterwork_OnInterworkYogiyoGetOrder(object sender, object order)
        {
            // The payload must be a JArray. Any other type, null or an empty array is ignored
            // without a log.
            var orders = order as JArray;
            if(orders == null || orders.Count < 1)
            {
                return;
            }
            try
            {
                // Registration errors are logged and not rethrown, so they do not propagate back
                // into the interwork that raised the event.
                RegisterYogiyoOrder(orders);
            }
            catch(Exception ex)
            {
                Logger.Error("요기요 오더 등록 오류 Message : {0}", ex.ToString());
            }
        }
        #endregion
    }
}
