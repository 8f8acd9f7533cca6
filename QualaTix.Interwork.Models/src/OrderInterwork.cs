using System;
using System.Collections.Generic;
using System.Linq;
using QualaTix.Interwork.Models;
using QualaTix.Models;

namespace QualaTix.Interwork
{
    /// <summary>
    /// 외부 연동(배민, 요기요, 가상포트, 시리얼 모니터링, CID)을 묶어 관리합니다.
    /// Owns the readers, forwards their events with the reader itself as sender (Core reads the
    /// sender's InterworkType and casts it to VirtualPort or SerialMonitoring) and disposes them.
    /// </summary>
    public class OrderInterwork : IDisposable
    {
        #region 이벤트
        public event ConnectionChangeEventHandler OnConnectionChange;
        public event InterworkOrderEventHandler OnInterworkOrderReceive;
        public event InterworkReceiptOrderEventHandler OnInterworkReceiptOrderReceive;
        public event InterworkOrderCallbackEventHandler OnInterworkOrderReceiveCallback;
        public event InterworkOrderStateChangeEventHandler OnInterworkOrderStateChange;
        public event InterworkMessageEventHandler OnInterworkLog;
        public event InterworkYogiyoGetOrderEventHandler OnInterworkYogiyoGetOrder;
        #endregion

        #region Fields
        private readonly object _locker = new object();
        private BaeminInterwork _baemin;
        private YogiyoInterwork _yogiyo;
        private CidEquipment _cid;
        private List<InterworkPrinterInfo> _virtualPortInfos = new List<InterworkPrinterInfo>();
        private readonly List<VirtualPort> _virtualPorts = new List<VirtualPort>();
        private readonly Dictionary<InterworkType, List<InterworkPrinterInfo>> _serialMonitoringInfos = new Dictionary<InterworkType, List<InterworkPrinterInfo>>();
        private readonly Dictionary<InterworkType, List<SerialMonitoring>> _serialMonitorings = new Dictionary<InterworkType, List<SerialMonitoring>>();
        #endregion

        #region 배민
        public void ConnectBaemin(string signKey)
        {
            // The old reader is released before a new one is made, so two Baemin readers never
            // forward events at the same time.
            DisconnectBaemin();
            lock (_locker)
            {
                _baemin = Attach(new BaeminInterwork());
            }
            // Connect runs outside the lock. If it throws, _baemin stays set and is disposed by
            // the next DisconnectBaemin or Dispose.
            _baemin.Connect(signKey);
        }

        public void DisconnectBaemin()
        {
            lock (_locker)
            {
                Release(_baemin);
                _baemin = null;
            }
        }
        #endregion

        #region 요기요
        public void ConnectYogiyo(string id, string pw, string uid)
        {
            DisconnectYogiyo();
            lock (_locker)
            {
                _yogiyo = Attach(new YogiyoInterwork());
                // Only Yogiyo raises this event, so it is wired here rather than in Attach.
                // DisconnectYogiyo unwires it.
                _yogiyo.OnInterworkYogiyoGetOrder += Reader_OnInterworkYogiyoGetOrder;
            }
            _yogiyo.Connect(id, pw, uid);
        }

        public void DisconnectYogiyo()
        {
            lock (_locker)
            {
                if (_yogiyo != null)
                {
                    _yogiyo.OnInterworkYogiyoGetOrder -= Reader_OnInterworkYogiyoGetOrder;
                }
                Release(_yogiyo);
                _yogiyo = null;
            }
        }

        public bool IsYogiyoLogin()
        {
            // This read is not locked. It is false while no Yogiyo reader exists.
            return _yogiyo != null && _yogiyo.IsLogin;
        }
        #endregion

        #region 가상포트
        public bool CheckVirtualPortInstalled()
        {
            return InterworkPrograms.IsVirtualPortInstalled(_virtualPortInfos);
        }

        /// <summary>
        /// 설정된 가상포트 중 사용하는 포트를 모두 엽니다. A port that fails to open is logged and
        /// skipped; the first failure is rethrown after the others have been tried.
        /// </summary>
        public void ConnectVirtualPort()
        {
            DisconnectVirtualPort();
            Exception firstError = null;
            // Entries that are null, unused or have no port name are skipped. A port failing does
            // not stop the later ones from being tried.
            foreach (var info in _virtualPortInfos.Where(x => x != null && x.IsUse && !string.IsNullOrEmpty(x.VirtualPort)))
            {
                // Listed before it opens, so GetPortData finds the port from its first receipt on.
                var virtualPort = Attach(new VirtualPort(info));
                lock (_locker)
                {
                    _virtualPorts.Add(virtualPort);
                }
                try
                {
                    virtualPort.Connect();
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Error, "가상포트 연결 실패 Port : {0}, Message : {1}", info.VirtualPort, ex.Message);
                    lock (_locker)
                    {
                        // The failed port is taken off the list and disposed, so GetPortData never
                        // looks up a port that did not open.
                        _virtualPorts.Remove(virtualPort);
                    }
                    Release(virtualPort);
                    // Only the first failure becomes the inner exception. The later failures
                    // appear only in the log.
                    firstError = firstError ?? ex;
                }
            }

            if (firstError != null)
            {
                throw new InterworkException("가상포트 연결에 실패하였습니다.", firstError);
            }
        }

        public void DisconnectVirtualPort()
        {
            lock (_locker)
            {
                _virtualPorts.ForEach(Release);
                _virtualPorts.Clear();
            }
        }

        public void SetVirtualPortInterworks(List<InterworkPrinterInfo> printerInfos)
        {
            // Null entries are dropped, and a null list gives an empty one. Ports that are already
            // open keep their earlier info until ConnectVirtualPort runs again.
            _virtualPortInfos = printerInfos == null ? new List<InterworkPrinterInfo>() : printerInfos.Where(x => x != null).Select(x => new InterworkPrinterInfo(x)).ToList();
        }

        /// <summary>
        /// 가상포트로 수신되어 아직 가져가지 않은 영수증 데이터를 반환합니다. null when nothing is
        /// pending on that port.
        /// </summary>
        public byte[] GetPortData(string virtualPortName)
        {
            VirtualPort virtualPort;
            lock (_locker)
            {
                // This matches the exact port name, and the first match wins.
                virtualPort = _virtualPorts.FirstOrDefault(x => x.PrinterInfo.VirtualPort == virtualPortName);
            }
            return virtualPort?.GetPortData();
        }
        #endregion

        #region 시리얼 모니터링 (HHD, Eltima)
        public bool CheckSerialMonitoringInstalled(InterworkType interworkType)
        {
            return InterworkPrograms.IsSerialMonitoringInstalled(interworkType);
        }

        public void ConnectSerialMonitoring(InterworkType interworkType, string eltimaName, string eltimaCode)
        {
            DisconnectSerialMonitoring(interworkType);
            List<InterworkPrinterInfo> infos;
            // With no SetSerialMonitoringInterwork call for this type, nothing connects, although
            // the previous monitors have already been released.
            if (!_serialMonitoringInfos.TryGetValue(interworkType, out infos))
            {
                return;
            }

            var monitors = new List<SerialMonitoring>();
            foreach (var info in infos.Where(x => x != null && x.IsUse))
            {
                SerialMonitoring monitor;
                if (interworkType == InterworkType.Eltima)
                {
                    monitor = new EltimaSerialMonitoring(info, eltimaName, eltimaCode);
                }
                else if (interworkType == InterworkType.HHD)
                {
                    monitor = new HhdSerialMonitoring(info);
                }
                else
                {
                    // Only Eltima and HHD have monitors. Any other type throws here.
                    throw new InterworkException(string.Format("시리얼 모니터링 유형이 아닙니다. Type : {0}", interworkType));
                }

                monitors.Add(Attach(monitor));
                monitor.Connect();
            }

            lock (_locker)
            {
                // The new list replaces the entry only after every monitor has connected.
                _serialMonitorings[interworkType] = monitors;
            }
        }

        public void DisconnectSerialMonitoring(InterworkType interworkType)
        {
            lock (_locker)
            {
                List<SerialMonitoring> monitors;
                if (_serialMonitorings.TryGetValue(interworkType, out monitors))
                {
                    monitors.ForEach(Release);
                    _serialMonitorings.Remove(interworkType);
                }
            }
        }

        public void SetSerialMonitoringInterwork(InterworkType interworkType, List<InterworkPrinterInfo> printerInfos)
        {
            _serialMonitoringInfos[interworkType] = printerInfos == null ? new List<InterworkPrinterInfo>() : printerInfos.Where(x => x != null).Select(x => new InterworkPrinterInfo(x)).ToList();
        }

        public void CopyHhdLibrary()
        {
            InterworkPrograms.CopyHhdLibrary(Log);
        }
        #endregion

        #region 프로그램 설치/삭제
        public void InstallProgram(InterworkType interworkType, string name, string code)
        {
            InterworkPrograms.Install(interworkType, name, code, Log);
        }

        public void DeleteProgram(InterworkType interworkType)
        {
            InterworkPrograms.Delete(interworkType, Log);
        }
        #endregion

        #region CID
        public void ConnectCid(string port, CidEquipmentType cidEquipmentType)
        {
            DisconnectCid();
            // The CID reader is stored only after Connect succeeds. On failure it is disposed, the
            // error is rethrown, and _cid stays null.
            var cid = Attach(new CidEquipment(port, cidEquipmentType));
            try
            {
                cid.Connect();
            }
            catch
            {
                Release(cid);
                throw;
            }
            lock (_locker)
            {
                _cid = cid;
            }
        }

        public void DisconnectCid()
        {
            lock (_locker)
            {
                Release(_cid);
                _cid = null;
            }
        }
        #endregion

        #region 이벤트 전달
        /// <summary>
        /// Every reader shares these handlers, so events from all readers come out of this object
        /// with the reader as sender. Release relies on Dispose to detach them.
        /// </summary>
        private T Attach<T>(T reader) where T : InterworkBase
        {
            reader.OnConnectionChange += Reader_OnConnectionChange;
            reader.OnInterworkOrderReceive += Reader_OnInterworkOrderReceive;
            reader.OnInterworkReceiptOrderReceive += Reader_OnInterworkReceiptOrderReceive;
            reader.OnInterworkOrderReceiveCallback += Reader_OnInterworkOrderReceiveCallback;
            reader.OnInterworkOrderStateChange += Reader_OnInterworkOrderStateChange;
            reader.OnInterworkLog += Reader_OnInterworkLog;
            return reader;
        }

        /// <summary>
        /// InterworkBase.Dispose reports the final disconnect and then drops every handler.
        /// </summary>
        private void Release(InterworkBase reader)
        {
            if (reader == null)
            {
                return;
            }

            // Dispose errors are logged, not thrown, so the Disconnect methods and Dispose always
            // go on to clear their fields.
            try
            {
                reader.Dispose();
            }
            catch (Exception ex)
            {
                Log(LogLevel.Warning, "[{0}] 연동 해제 오류 : {1}", reader.InterworkType, ex.Message);
            }
        }

        private void Reader_OnConnectionChange(object sender, bool isConnection)
        {
            OnConnectionChange?.Invoke(sender, isConnection);
        }

        private void Reader_OnInterworkOrderReceive(object sender, OrderInfo orderInfo)
        {
            OnInterworkOrderReceive?.Invoke(sender, orderInfo);
        }

        private void Reader_OnInterworkReceiptOrderReceive(object sender, List<CommonCode> orderAccessPathList, string receiptString, byte[] serialData)
        {
            OnInterworkReceiptOrderReceive?.Invoke(sender, orderAccessPathList, receiptString, serialData);
        }

        private bool Reader_OnInterworkOrderReceiveCallback(object sender, OrderInfo orderInfo)
        {
            var callback = OnInterworkOrderReceiveCallback;
            // With no subscriber this answers false.
            return callback != null && callback(sender, orderInfo);
        }

        private void Reader_OnInterworkOrderStateChange(object sender, OrderInfo orderInfo, OrderState orderState)
        {
            OnInterworkOrderStateChange?.Invoke(sender, orderInfo, orderState);
        }

        private void Reader_OnInterworkLog(object sender, LogLevel logLevel, string message)
        {
            OnInterworkLog?.Invoke(sender, logLevel, message);
        }

        private void Reader_OnInterworkYogiyoGetOrder(object sender, object order)
        {
            OnInterworkYogiyoGetOrder?.Invoke(sender, order);
        }

        /// <summary>
        /// Formats only when args are given, the same rule as InterworkBase.FireOnInterworkLog.
        /// </summary>
        private void Log(LogLevel logLevel, string message, params object[] args)
        {
            // The sender is this object, not a reader. Handlers that cast the sender by
            // InterworkType must allow for that.
            OnInterworkLog?.Invoke(this, logLevel, (args != null && args.Length > 0) ? string.Format(message, args) : message);
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            DisconnectBaemin();
            DisconnectYogiyo();
            DisconnectVirtualPort();
            // The keys are copied first because DisconnectSerialMonitoring removes entries from
            // the dictionary being walked.
            foreach (var interworkType in _serialMonitorings.Keys.ToList())
            {
                DisconnectSerialMonitoring(interworkType);
            }
            DisconnectCid();
        }
        #endregion
    }
}
