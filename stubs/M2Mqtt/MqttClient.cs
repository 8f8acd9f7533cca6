// Stand-in for the M2Mqtt library (uPLibrary.Networking.M2Mqtt), which no registry serves for net48.
// A small MQTT 3.1.1 client written from the calls in 008 TalviRelMqttClient, with only the members it
// uses. It speaks the real protocol over TcpClient and SslStream (TLS 1.2, the broker's certificate
// checked against the machine's trust store): CONNECT/CONNACK, SUBSCRIBE/SUBACK, PUBLISH received
// (PUBACK for QoS 1, PUBREC/PUBCOMP for QoS 2), keep-alive PINGREQ, DISCONNECT, and ConnectionClosed
// when the link ends.
namespace uPLibrary.Networking.M2Mqtt {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Threading;
    using uPLibrary.Networking.M2Mqtt.Messages;

    /// <summary>
    /// Only TLSv1_2 here; M2Mqtt's enum also has None, SSLv3, TLSv1_0 and TLSv1_1.
    /// </summary>
    public enum MqttSslProtocols {
        TLSv1_2
    }

    public class MqttClient {
        private const int KeepAliveSeconds = 60;
        private const int AckTimeoutMs = 30000;

        private readonly string _host;
        private readonly int _port;
        private readonly bool _secure;
        private readonly X509Certificate _clientCert;
        private readonly object _sendLock = new object();
        private readonly HashSet<ushort> _subAcks = new HashSet<ushort>();
        private TcpClient _tcp;
        private Stream _stream;
        private Thread _receiver;
        private Timer _keepAliveTimer;
        private volatile bool _connected;
        private volatile bool _pingPending;
        private int _lastPacketId;

        /// <summary>Raised once, on the receiving thread, when a connected link ends (Disconnect included).</summary>
        public event EventHandler ConnectionClosed;
        public event EventHandler<MqttMsgPublishEventArgs> MqttMsgPublishReceived;

        public bool IsConnected => _connected;

        /// <summary>
        /// caCert is not used: the broker's certificate is checked against the machine's trust store
        /// (the only caller passes null). clientCert, if given, is offered to the broker.
        /// </summary>
        public MqttClient(string brokerHostName, int brokerPort, bool secure, X509Certificate caCert, X509Certificate clientCert, MqttSslProtocols sslProtocol) {
            _host = brokerHostName;
            _port = brokerPort;
            _secure = secure;
            _clientCert = clientCert;
        }

        /// <summary>
        /// Opens the link and sends CONNECT (clean session, 60 s keep-alive). Returns the CONNACK code:
        /// 0 when accepted, else the broker's refusal, and IsConnected stays false.
        /// </summary>
        public byte Connect(string clientId, string username, string password) {
            _tcp = new TcpClient();
            try {
                _tcp.Connect(_host, _port);
                _tcp.ReceiveTimeout = AckTimeoutMs;
                _stream = _tcp.GetStream();
                if(_secure) {
                    SslStream ssl = new SslStream(_stream, false);
                    X509CertificateCollection clientCerts = new X509CertificateCollection();
                    if(_clientCert != null) {
                        clientCerts.Add(_clientCert);
                    }
                    // This is always TLS 1.2, whatever sslProtocol was passed; M2Mqtt uses the
                    // protocol it is given.
                    ssl.AuthenticateAsClient(_host, clientCerts, SslProtocols.Tls12, false);
                    _stream = ssl;
                }

                MemoryStream body = new MemoryStream();
                WriteString(body, "MQTT");
                body.WriteByte(4);
                byte flags = 0x02;
                if(username != null) {
                    flags |= (byte)(password != null ? 0xC0 : 0x80);
                }
                body.WriteByte(flags);
                body.WriteByte(KeepAliveSeconds >> 8);
                body.WriteByte(KeepAliveSeconds & 0xFF);
                WriteString(body, clientId);
                if(username != null) {
                    WriteString(body, username);
                    if(password != null) {
                        WriteString(body, password);
                    }
                }
                Send(0x10, body.ToArray());

                byte[] connAck;
                if(ReadPacket(out connAck) >> 4 != 2 || connAck.Length < 2) {
                    throw new IOException("The broker did not answer CONNECT with CONNACK.");
                }
                if(connAck[1] != 0) {
                    Close();
                    return connAck[1];
                }
            } catch {
                Close();
                throw;
            }

            _tcp.ReceiveTimeout = 0;
            _connected = true;
            _receiver = new Thread(Receive) { IsBackground = true, Name = "MQTT receive " + _host };
            _receiver.Start();
            _keepAliveTimer = new Timer(KeepAlive, null, KeepAliveSeconds * 1000, KeepAliveSeconds * 1000);
            return 0;
        }

        /// <summary>
        /// Sends SUBSCRIBE and waits for its SUBACK, so messages published afterwards reach this client.
        /// </summary>
        public ushort Subscribe(string[] topics, byte[] qosLevels) {
            // M2Mqtt's Subscribe returns the id at once and reports the SUBACK through
            // MqttMsgSubscribed; this one blocks up to 30 s and throws IOException when no SUBACK
            // comes.
            ushort packetId = (ushort)Interlocked.Increment(ref _lastPacketId);
            MemoryStream body = new MemoryStream();
            body.WriteByte((byte)(packetId >> 8));
            body.WriteByte((byte)packetId);
            for(int i = 0; i < topics.Length; i++) {
                WriteString(body, topics[i]);
                body.WriteByte(qosLevels[i]);
            }
            Send(0x82, body.ToArray());

            lock(_subAcks) {
                DateTime until = DateTime.UtcNow.AddMilliseconds(AckTimeoutMs);
                while(!_subAcks.Remove(packetId)) {
                    TimeSpan left = until - DateTime.UtcNow;
                    if(!_connected || left <= TimeSpan.Zero) {
                        throw new IOException("No SUBACK from the broker.");
                    }
                    Monitor.Wait(_subAcks, left);
                }
            }
            return packetId;
        }

        /// <summary>
        /// Sends DISCONNECT and closes the link; returns after ConnectionClosed has been raised.
        /// </summary>
        public void Disconnect() {
            try {
                Send(0xE0, new byte[0]);
            } finally {
                Close();
                if(_receiver != null && _receiver != Thread.CurrentThread) {
                    _receiver.Join();
                }
            }
        }

        private void Receive() {
            try {
                while(true) {
                    byte[] body;
                    byte header = ReadPacket(out body);
                    _pingPending = false;
                    switch(header >> 4) {
                        case 3:
                            OnPublish(header, body);
                            break;
                        case 6: // PUBREL of a QoS 2 message: PUBCOMP ends it.
                            Send(0x70, new[] { body[0], body[1] });
                            break;
                        case 9:
                            lock(_subAcks) {
                                _subAcks.Add((ushort)(body[0] << 8 | body[1]));
                                Monitor.PulseAll(_subAcks);
                            }
                            break;
                    }
                }
            } catch(Exception) {
                // The link ended: the broker closed it, it broke, or Disconnect/Close shut it.
            }

            Close();
            lock(_subAcks) {
                Monitor.PulseAll(_subAcks);
            }
            ConnectionClosed?.Invoke(this, EventArgs.Empty);
        }

        private void OnPublish(byte header, byte[] body) {
            int qos = (header >> 1) & 0x03;
            int topicLength = body[0] << 8 | body[1];
            string topic = Encoding.UTF8.GetString(body, 2, topicLength);
            int offset = 2 + topicLength;
            if(qos > 0) {
                // PUBACK for QoS 1, PUBREC for QoS 2, with the message's packet id.
                Send(qos == 1 ? (byte)0x40 : (byte)0x50, new[] { body[offset], body[offset + 1] });
                offset += 2;
            }

            byte[] message = new byte[body.Length - offset];
            Array.Copy(body, offset, message, 0, message.Length);
            MqttMsgPublishReceived?.Invoke(this, new MqttMsgPublishEventArgs(topic, message));
        }

        /// <summary>
        /// Sends PINGREQ every keep-alive period; a link that answered nothing since the last one is
        /// closed, so the receiving thread raises ConnectionClosed.
        /// </summary>
        private void KeepAlive(object state) {
            if(_pingPending) {
                Close();
                return;
            }

            _pingPending = true;
            try {
                Send(0xC0, new byte[0]);
            } catch(Exception) {
                Close();
            }
        }

        private void Close() {
            _connected = false;
            _keepAliveTimer?.Dispose();
            TcpClient tcp = _tcp;
            if(tcp != null) {
                try {
                    tcp.Client?.Shutdown(SocketShutdown.Both);
                } catch(Exception) {
                }
                tcp.Close();
            }
        }

        private void Send(byte header, byte[] body) {
            MemoryStream packet = new MemoryStream();
            packet.WriteByte(header);
            int length = body.Length;
            do {
                byte digit = (byte)(length % 128);
                length /= 128;
                packet.WriteByte(length > 0 ? (byte)(digit | 0x80) : digit);
            } while(length > 0);
            packet.Write(body, 0, body.Length);

            lock(_sendLock) {
                _stream.Write(packet.ToArray(), 0, (int)packet.Length);
                _stream.Flush();
            }
        }

        private byte ReadPacket(out byte[] body) {
            byte header = ReadBytes(1)[0];
            int length = 0;
            int multiplier = 1;
            byte digit;
            do {
                digit = ReadBytes(1)[0];
                length += (digit & 0x7F) * multiplier;
                multiplier *= 128;
            } while((digit & 0x80) != 0);
            body = ReadBytes(length);
            return header;
        }

        private byte[] ReadBytes(int count) {
            byte[] buffer = new byte[count];
            int read = 0;
            while(read < count) {
                int n = _stream.Read(buffer, read, count - read);
                if(n <= 0) {
                    throw new IOException("The broker closed the connection.");
                }
                read += n;
            }
            return buffer;
        }

        private static void WriteString(MemoryStream stream, string text) {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.WriteByte((byte)(bytes.Length >> 8));
            stream.WriteByte((byte)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
