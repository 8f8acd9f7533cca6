/*
 * Keeps one TLS connection to one of several MQTT brokers, subscribes it to Topic and forwards
 * each received payload as a UTF-8 string through OnMqttMessageEvent. The public Connect builds
 * the broker list, shuffles it and tries the brokers in turn. The private Connect replaces the
 * client, subscribes it and starts a 60-second check timer once. A broker's ConnectionCount rises
 * on each failed attempt or closed connection. MqttReConnect, called from the timer and from
 * ConnectionClosed, retries starting with the broker with the lowest count, and Dispose sets
 * _isDispose so neither path reconnects afterwards.
 */
namespace QualaTix.Mqtt {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using uPLibrary.Networking.M2Mqtt;
    using uPLibrary.Networking.M2Mqtt.Messages;
    using System.Text.RegularExpressions;
    using System.Timers;
    using System.Threading.Tasks;
    using QualaTix.Models;

    public class TalviRelMqttClient : IDisposable {
        /// <summary>
        /// Set by Dispose and cleared by each private Connect; MqttReConnect does nothing while it
        /// is true.
        /// </summary>
        private bool _isDispose;
        /// <summary>
        /// Last payload passed to OnMqttMessageEvent, used to drop an immediately repeated
        /// identical message.
        /// </summary>
        private string _cacheString;
        private Timer _mqttReConnectCheckTimer;
        private MqttClient _mqttClient;
        /// <summary>
        /// Broker of the latest connect attempt, whose ConnectionCount is raised when that
        /// connection closes.
        /// </summary>
        private BrokerServer _nowBrokerServer;
        /// <summary>
        /// Null until the public Connect runs; MqttReConnect logs an error and returns while it is
        /// null or empty.
        /// </summary>
        private List<BrokerServer> _brokerServers;

        public event BrideVexMqttMessageEventHandler OnMqttMessageEvent;
        public event BrideVexMqttLogEventHandler OnMqttLogEvent;
        public event EventHandler OnMqttReConnect;

        public string[] Topic { get; set; }
        public string Id { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Used when a broker name carries no port; a parsed port overwrites it and stays for later
        /// attempts.
        /// </summary>
        public int Port { get; set; } = 8883;
        public QosLevel QosLevel { get; set; } = QosLevel.Qos1;
        public bool IsConnected {
            get {
                if(_mqttClient == null) {
                    return false;
                }

                return _mqttClient.IsConnected;
            }
        }
        public string ShopIdx { get; set; }

        public TalviRelMqttClient() {

        }

        /// <summary>
        /// Topic must be set first. Any failure inside the try, including a null Topic, raises the
        /// broker's ConnectionCount and is rethrown as TalviRelMqttException.
        /// </summary>
        private void Connect(BrokerServer brokerServer) {
            if(brokerServer == null) {
                throw new TalviRelMqttException("MQTT 연결에 실패하였습니다. brokerServer는 null일 수 없습니다.");
            }

            _nowBrokerServer = brokerServer;
            _isDispose = false;
            try {
                byte[] qosLevels;
                int i;
                // Detach handlers from the previous client so its late ConnectionClosed cannot
                // trigger another reconnect or deliver messages.
                if(_mqttClient != null) {
                    _mqttClient.ConnectionClosed -= MqttClient_ConnectionClosed;
                    _mqttClient.MqttMsgPublishReceived -= MqttClient_MqttMsgPublishReceived;
                }

                string[] brokerArry = brokerServer.BrokerServerName.Split(':');
                if(brokerArry.Length == 3) {
                    this.Port = Convert.ToInt32(Regex.Replace(brokerArry[2], "[^0-9]", ""));
                }

                // The secure flag is true with TLS 1.2, and the two nulls pass no CA or client
                // certificate.
                _mqttClient = new MqttClient(brokerArry[1].Replace("//", ""), this.Port, true, null, null, MqttSslProtocols.TLSv1_2);
                _mqttClient.ConnectionClosed += MqttClient_ConnectionClosed;
                _mqttClient.MqttMsgPublishReceived += MqttClient_MqttMsgPublishReceived;

                // A fresh GUID prefix gives each attempt a distinct client id, followed by
                // _ShopPc_ and ShopIdx.
                _mqttClient.Connect(Guid.NewGuid().ToString() + "_ShopPc_" + this.ShopIdx, this.Id, this.Password);
                if(_mqttClient.IsConnected == false) {
                    throw new TalviRelMqttException("IsConnected is false!");
                }

                // Every topic gets the same QoS, cast from the enum value (Qos1 becomes 1).
                qosLevels = new byte[Topic.Length];
                for(i = 0; i < qosLevels.Length; i++) {
                    qosLevels[i] = (byte)this.QosLevel;
                }

                _mqttClient.Subscribe(this.Topic, qosLevels);
                this.FireMqttLogEvent(LogLevel.Debug, "[{0}] Mqtt 연결 성공!", brokerServer.BrokerServerShrotName);
                this.FireMqttLogEvent(LogLevel.Trace, "[{0}] Mqtt 연결 성공!", brokerServer.BrokerServerName);

            } catch(Exception e) {
                // Counting the failure makes MqttReConnect try this broker after brokers with
                // fewer failures.
                brokerServer.ConnectionCount++;
                throw new TalviRelMqttException($"[{brokerServer.BrokerServerShrotName}] MQTT 연결에 실패하였습니다.", e);
            } finally {
                // This runs whether or not the connect succeeded, so a failed first connect is
                // still retried every 60 seconds. The timer is created only once, until Dispose
                // nulls it.
                if(_mqttReConnectCheckTimer == null) {
                    _mqttReConnectCheckTimer = new System.Timers.Timer();
                    _mqttReConnectCheckTimer.Interval = 60000;
                    _mqttReConnectCheckTimer.Elapsed += MqttReConnectCheckTimer_Elapsed;
                    _mqttReConnectCheckTimer.Start();
                }
            }
        }

        /// <summary>
        /// Fires on a timer thread; reconnects only when there is no client or it has dropped.
        /// </summary>
        private void MqttReConnectCheckTimer_Elapsed(object sender, ElapsedEventArgs e) {
            if(_mqttClient == null || _mqttClient.IsConnected == false) {
                this.MqttReConnect();
            }
        }

        /// <summary>
        /// Throws if the list is null or empty or if no broker could be connected; failures of
        /// single brokers are only logged.
        /// </summary>
        public void Connect(List<string> brokerServers) {
            string brokerServer;
            Random random;
            if(brokerServers == null || brokerServers.Count <= 0) {
                throw new TalviRelMqttException("BrokerServer는 최소 1개 이상이어야 합니다.");
            }

            _brokerServers = new List<BrokerServer>(brokerServers.Count);
            foreach(string item in brokerServers) {
                brokerServer = item;
                _brokerServers.Add(new BrokerServer { BrokerServerName = brokerServer });
            }

            random = new Random();
            // Random order spreads first connections across brokers; the loop stops at the first
            // success.
            _brokerServers = _brokerServers.OrderBy(item => random.Next()).ToList();

            foreach(BrokerServer item in _brokerServers) {
                try {
                    this.Connect(item);
                    break;
                } catch(Exception e) {
                    FireMqttLogEvent(LogLevel.Error, "Mqtt연결 오류 {0}", e.Message);
                    FireMqttLogEvent(LogLevel.Trace, "[{0}] {1}", item.BrokerServerName, e.Message);
                    continue;
                }   
            }

            // After all attempts fail, _mqttClient can still hold an unconnected client, so the
            // connected state is checked as well as null.
            if(_mqttClient == null || _mqttClient.IsConnected == false) {
                throw new TalviRelMqttException("모든 MQTT 연결에 실패하였습니다.");
            }
        }
         
        /// <summary>
        /// Raising the count moves the broker that just dropped behind the others when
        /// MqttReConnect picks the next one.
        /// </summary>
        private void MqttClient_ConnectionClosed(object sender, EventArgs e) {
            _nowBrokerServer.ConnectionCount++;

            this.FireMqttLogEvent(LogLevel.Debug, "[{0}] MqttClient ConnectionClosed!", _nowBrokerServer.BrokerServerShrotName);
            this.FireMqttLogEvent(LogLevel.Trace, "[{0}] MqttClient ConnectionClosed!", _nowBrokerServer.BrokerServerName);
            
            this.MqttReConnect();
        }

        private void MqttClient_MqttMsgPublishReceived(object sender, MqttMsgPublishEventArgs e) {
            // Heartbeat payloads are matched case-insensitively by upper-casing both sides, logged
            // and never forwarded.
            if(System.Text.Encoding.UTF8.GetString(e.Message).ToUpper().Contains("\"action\":\"healthCheck\"".ToUpper())) {
                this.FireMqttLogEvent(LogLevel.Trace, "HealthCheck Receive!");
                return;
            }
            
            this.FireMqttLogEvent(LogLevel.Debug, "mqtt 메시지 수신!");
            // Without a subscriber nothing is forwarded and the cache is not updated.
            if(OnMqttMessageEvent != null) {
                // Only a payload equal to the one just forwarded is skipped; the sequence A, B, A
                // forwards all three.
                if(_cacheString != null && _cacheString.Equals(System.Text.Encoding.UTF8.GetString(e.Message))) {
                    this.FireMqttLogEvent(LogLevel.Debug, "중복으로 들어온 Mqtt 메시지는 건너뛰기");
                    return;
                }

                _cacheString = System.Text.Encoding.UTF8.GetString(e.Message);
                OnMqttMessageEvent(this, System.Text.Encoding.UTF8.GetString(e.Message));
            }
        }

        private void FireMqttLogEvent(LogLevel logLevel, string message, params object[] args) {
            if(OnMqttLogEvent != null) {
                // string.Format runs only when arguments are given, so a message without args is
                // logged as is, even if it contains braces.
                OnMqttLogEvent(this, logLevel, (args != null && 0 < args.Count()) ? string.Format(message, args) : message);
            }
        }

        /// <summary>
        /// Returns early when disposed or already connected, and makes at most as many attempts as
        /// there are brokers.
        /// </summary>
        private void MqttReConnect() {
            int retryConnectCount = 0;
            if(_isDispose) {
                return;
            }

            if(_mqttClient != null) {
                if(_mqttClient.IsConnected) {
                    return;
                }
            }

            if(_brokerServers == null || _brokerServers.Count <= 0) {
                FireMqttLogEvent(LogLevel.Error, "MQTT BrokerServers 데이터가 없어 재연결 로직을 수행할 수 없습니다.");
                return;
            }

            while(retryConnectCount < _brokerServers.Count) {
                BrokerServer connectBrokerServer = null;
                try {
                    // OrderBy is stable, so among equal counts the list order decides. A failed
                    // Connect raises the count, so with A and B both at 0, a failure on A makes
                    // the next pass pick B.
                    connectBrokerServer = _brokerServers.OrderBy(item => item.ConnectionCount).First<BrokerServer>();
                    this.Connect(connectBrokerServer);
                    break;
                } catch(Exception e) {
                    if(connectBrokerServer != null) {
                        this.FireMqttLogEvent(LogLevel.Debug, "[{0}] MQTT 연결 실패! : {1}", connectBrokerServer.BrokerServerShrotName, e.Message);
                        this.FireMqttLogEvent(LogLevel.Trace, "[{0}] MQTT 연결 실패! : {1}", connectBrokerServer.BrokerServerName, e.Message);
                    } else {
                        this.FireMqttLogEvent(LogLevel.Debug, "MQTT 연결 실패! : {0}", e.Message);
                    }
                    retryConnectCount++;
                    continue;
                }
            }

            if(_mqttClient != null && _mqttClient.IsConnected) {
                this.FireMqttLogEvent(LogLevel.Debug, "MQTT 재연결 성공!");
                // The reconnect handlers run on a separate task, so MqttReConnect returns without
                // waiting for them; the event args are null.
                Task.Factory.StartNew(() => {
                    if(OnMqttReConnect != null) {
                        OnMqttReConnect(this, null);
                    }
                });
                return;
            }

            // Reached after every attempt failed; the timer calls MqttReConnect again on its next
            // tick.
            FireMqttLogEvent(LogLevel.Error, "모든 MQTT 연결에 실패하였습니다.");
        }

        public void Dispose() {
            // Set before Disconnect, whose ConnectionClosed would otherwise reconnect.
            _isDispose = true;
            if(_mqttReConnectCheckTimer != null) {
                _mqttReConnectCheckTimer.Dispose();
                _mqttReConnectCheckTimer = null;
            }

            if(_mqttClient != null && _mqttClient.IsConnected) {
                FireMqttLogEvent(LogLevel.Debug, "Disconnect Mqtt Server!");

                // Handlers are removed before Disconnect so the closing connection raises no
                // reconnect or message event.
                _mqttClient.ConnectionClosed -= MqttClient_ConnectionClosed;
                _mqttClient.MqttMsgPublishReceived -= MqttClient_MqttMsgPublishReceived;
                try {
                    _mqttClient.Disconnect();
                } catch(Exception e) {
                    FireMqttLogEvent(LogLevel.Error, e.ToString());
                }
            }

            _mqttClient = null;
            // Clearing the events drops all subscribers, so after a later Connect no messages or
            // logs reach anyone until they subscribe again.
            OnMqttMessageEvent = null;
            OnMqttLogEvent = null;
        }
    }
}
