/*
 * Hosts one shared instance of the server contract on a local net.tcp endpoint with security mode
 * None, and keeps a client callback channel for later calls back to the client. Incoming client
 * operations refresh the stored callback from the current operation context when it is null,
 * faulted or closed. IsActive, Show and the WcfCallback getter do this refresh under the same
 * lock. Set WcfServicePort and WcfServiceName before calling Initialize.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace QualaTix.KtCallManager.Transport
{
    /// <summary>
    /// With a single instance and multiple concurrency, one object serves every session and calls
    /// may run in parallel. Because UseSynchronizationContext is false, calls are not marshalled
    /// onto a UI thread.
    /// </summary>
    [Serializable]
    [ServiceBehavior(AutomaticSessionShutdown = true,
            ConcurrencyMode = ConcurrencyMode.Multiple,
            InstanceContextMode = InstanceContextMode.Single,
            IncludeExceptionDetailInFaults = false,
            UseSynchronizationContext = false,
            ValidateMustUnderstand = true)]
    public class KtCallManagerServer : IRequestServerContract, IDisposable
    {
        /* 
         * lock for _callback (server)
         * server는 다중의 클라이언트가 하나의 서버에 접근하여, 서로 충돌이 날 수 없는 구조이기는 하나
         * 클라이언트와의 의도치 않은 접속 종료와 같이 null 데이터가 들어 올 수 있는 가능성에 대비함
         * 그리고, client에 대해 예외 발생시 이를 뿌리도록 oncallback의 수행에 실패 했을 경우,
         * Null 데이터가 강제로 들어갈 가능성이 있기 때문에 lock을 걸어 Null 데이터 접근을 방지 함.
         */
        private object _wcfLocker = new object();
        /// <summary>
        /// The stored callback is replaced only when it is null, faulted or closed, so a later
        /// client does not displace a callback that is still live.
        /// </summary>
        private IRequestClientContract _WcfCallback;
        public IRequestClientContract WcfCallback
        {
            get
            {
                lock (_wcfLocker)
                {
                    // OperationContext.Current is non-null only on a thread serving a WCF call;
                    // elsewhere the getter returns the stored value unchanged, possibly null.
                    if (OperationContext.Current != null)
                    {
                        RetryGetWcfCallback();
                    }
                    return _WcfCallback;
                }
            }
        }

        ServiceHost _host;

        public int WcfServicePort { get; set; }
        public string WcfServiceName { get; set; }

        public bool IsServiceActive
        {
            get
            {
                if (_host != null)
                {
                    return _host.State == CommunicationState.Opened;
                }
                else
                {
                    return false;
                }
            }
        }

        public void Initialize()
        {
            if (WcfServicePort < 1)
            {
                throw new Exception("WCF Service 정보가 누락되어 있습니다.");
            }

            if (string.IsNullOrEmpty(WcfServiceName))
            {
                throw new Exception("WCF Service 정보가 누락되어 있습니다.");
            }

            string baseAddress = $"net.tcp://localhost:{WcfServicePort}/{WcfServiceName}";

            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            // Passing an instance to ServiceHost requires InstanceContextMode.Single; with no base
            // addresses, the endpoint uses the full absolute address.
            _host = new ServiceHost(this, new Uri[] { });
            _host.AddServiceEndpoint(typeof(IRequestServerContract), binding, baseAddress);

            _host.Open(TimeSpan.FromSeconds(10));
        }

        private void RetryGetWcfCallback()
        {
            if (_WcfCallback != null)
            {
                if (((IContextChannel)_WcfCallback).State == CommunicationState.Faulted || ((IContextChannel)_WcfCallback).State == CommunicationState.Closed)
                {
                    _WcfCallback = OperationContext.Current.GetCallbackChannel<IRequestClientContract>(); // 콜백 초기화 : 죽었을 경우
                }
            }
            else
            {
                _WcfCallback = OperationContext.Current.GetCallbackChannel<IRequestClientContract>(); // 콜백 초기화 : Null인 경우
            }
        }


        public bool IsActive()
        {
            lock (_wcfLocker)
            {
                RetryGetWcfCallback();
                Console.WriteLine($"[Client에서 수신] IsActive");
                return true;
            }
        }

        public event EventHandler OnShow;
        public void Show()
        {
            lock (_wcfLocker)
            {
                RetryGetWcfCallback();
                Console.WriteLine($"[Client에서 수신] Show");
                // Handlers run on a task, so Show returns without waiting for them, and they run
                // outside the lock.
                Task.Factory.StartNew(() =>
                {
                    OnShow?.Invoke(this, null);
                });
            }
        }

        public void WcfClientAlive()
        {
            RetryGetWcfCallback();
        }

        public void Dispose()
        {
            // The handler is cleared before the host closes.
            OnShow = null;

            _WcfCallback = null; // null 참조
            _host?.Close();
            _host = null;
        }
    }
}
