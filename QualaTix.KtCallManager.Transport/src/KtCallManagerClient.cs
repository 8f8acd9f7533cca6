/*
 * Connects to a duplex WCF service over net.tcp with security turned off. The service's callbacks
 * are re-raised here as .NET events, and a background task pings the service every ten seconds.
 * Set WcfClientPort, WcfClientAddress and WcfClientName before calling Initialize, which builds
 * the channel factory and starts the ping loop. The Wcf property creates or recreates the channel
 * under _wcfLocker when it is missing, faulted or closed. Dispose cancels the ping loop and closes
 * the factory.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace QualaTix.KtCallManager.Transport
{
	/// <summary>
	/// Multiple concurrency with no synchronization context lets callbacks arrive at the same time
	/// on pool threads, so event handlers must cope with concurrent calls.
	/// </summary>
	[Serializable]
	[CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
	public class KtCallManagerClient : IRequestClientContract, IDisposable
	{
		public delegate void CallManagerMessageEventHandler(object sender, string message);

		public delegate void CallManagerResultEventHandler(object sender, int result);

		private DuplexChannelFactory<IRequestServerContract> _factory;

		private IRequestServerContract _Wcf;

		private Task _sendCallBackAliveTask;

		private CancellationTokenSource _aliveTaskCancellationToken;

		private object _wcfLocker = new object();

		public event CallManagerMessageEventHandler KtCallManagerCidEvent;

		public event CallManagerMessageEventHandler DebugLogEvent;

		public event CallManagerMessageEventHandler InfoLogEvent;

		public event CallManagerMessageEventHandler ErrorLogEvent;

		public event CallManagerResultEventHandler LoginResultEvent;

		public IRequestServerContract Wcf
		{
			get
			{
				lock (_wcfLocker)
				{
					// A new channel is made only when a factory exists and the channel is null,
					// faulted or closed. With no factory, before Initialize or after Dispose, the
					// stored channel is returned as it is, possibly null.
					if ((_Wcf == null && _factory != null) || (_Wcf != null && _factory != null && (((IClientChannel)_Wcf).State == CommunicationState.Faulted || ((IClientChannel)_Wcf).State == CommunicationState.Closed)))
					{
						_Wcf = _factory.CreateChannel();
						((IClientChannel)_Wcf).OperationTimeout = new TimeSpan(0, 0, 10);
					}
					return _Wcf;
				}
			}
		}

		public int WcfClientPort { get; set; }

		public string WcfClientAddress { get; set; }

		public string WcfClientName { get; set; }

		public void Initialize()
		{
			// The port must be at least 1 and both strings non-empty. Otherwise the exception
			// below is thrown and nothing is started.
			if (WcfClientPort >= 1 && !string.IsNullOrEmpty(WcfClientAddress) && !string.IsNullOrEmpty(WcfClientName))
			{
				_factory = new DuplexChannelFactory<IRequestServerContract>(this, new NetTcpBinding(SecurityMode.None), new EndpointAddress($"net.tcp://{WcfClientAddress}:{WcfClientPort}/{WcfClientName}"))
				{
					Endpoint = 
					{
						Binding = new NetTcpBinding(SecurityMode.None),
						Contract = 
						{
							ContractType = typeof(IRequestServerContract)
						}
					}
				};
				_aliveTaskCancellationToken = new CancellationTokenSource();
				// The token source is passed as the state object, not as a cancellation token, so
				// the loop must poll IsCancellationRequested itself. Cancellation is noticed only
				// between pings, up to ten seconds late.
				_sendCallBackAliveTask = Task.Factory.StartNew(delegate (object state)
				{
					while (true)
					{
						if (_aliveTaskCancellationToken.IsCancellationRequested)
						{
							break;
						}
						try
						{
							// Going through Wcf replaces a faulted or closed channel before each
							// ping.
							Wcf.WcfClientAlive();
						}
						catch (Exception ex)
						{
							if (ex is EndpointNotFoundException)
							{
								// The helper is not listening (yet): wait before the next try.
								Thread.Sleep(10000);
								continue;
							}
							// For these errors the factory is closed if it is still open, the
							// channel is cleared and a new factory is built. Continue skips the
							// sleep, so the next ping goes out at once.
							if (ex is FaultException || ex is ProtocolException || ex is CommunicationObjectFaultedException)
							{
								if (_factory != null && _factory.State != CommunicationState.Faulted)
								{
									if (_factory.State != CommunicationState.Closed)
									{
										try
										{
											_factory.Close();
										}
										catch (CommunicationObjectFaultedException)
										{
										}
									}
								}
								_Wcf = null;
								_factory = null;
								_factory = new DuplexChannelFactory<IRequestServerContract>(this, new NetTcpBinding(SecurityMode.None), new EndpointAddress($"net.tcp://{WcfClientAddress}:{WcfClientPort}/{WcfClientName}"))
								{
									Endpoint = 
									{
										Binding = new NetTcpBinding(SecurityMode.None),
										Contract = 
										{
											ContractType = typeof(IRequestServerContract)
										}
									}
								};
								continue;
							}
							// Any other error is only written to the console, and the loop keeps
							// running.
							Console.WriteLine("Wcf.ClientAlive() : " + ex);
						}
						Thread.Sleep(10000);
					}
				}, _aliveTaskCancellationToken);
				return;
			}
			throw new Exception("WCF Client 정보가 누락되어 있습니다.");
		}

		public bool IsActive()
		{
			return true;
		}

		public void SendCidData(string callNumber)
		{
			// Each handler runs on its own task, so the service's callback returns without waiting
			// for subscribers, and events may reach subscribers out of order.
			Task.Factory.StartNew(delegate
			{
				KtCallManagerCidEvent?.Invoke(this, callNumber);
			});
		}

		public void SetDebugLog(string message)
		{
			Task.Factory.StartNew(delegate
			{
				DebugLogEvent?.Invoke(this, message);
			});
		}

		public void SetInfoLog(string message)
		{
			Task.Factory.StartNew(delegate
			{
				InfoLogEvent?.Invoke(this, message);
			});
		}

		public void SetErrorLog(string message)
		{
			Task.Factory.StartNew(delegate
			{
				ErrorLogEvent?.Invoke(this, message);
			});
		}

		public void SendLoginResult(int result)
		{
			Task.Factory.StartNew(delegate
			{
				LoginResultEvent?.Invoke(this, result);
			});
		}

		public void Dispose()
		{
			// Only caller-ID subscribers are removed; the log and login-result events keep their
			// handlers.
			KtCallManagerCidEvent = null;
			if (_aliveTaskCancellationToken != null)
			{
				_aliveTaskCancellationToken.Cancel();
			}
			// Only a factory that is neither faulted nor closed is closed; a faulted one is simply
			// dropped.
			if (_factory != null && _factory.State != CommunicationState.Faulted)
			{
				if (_factory.State != CommunicationState.Closed)
				{
					try
					{
						_factory.Close();
					}
					catch (CommunicationObjectFaultedException)
					{
					}
				}
			}
			_Wcf = null;
			_factory = null;
		}
	}
}
