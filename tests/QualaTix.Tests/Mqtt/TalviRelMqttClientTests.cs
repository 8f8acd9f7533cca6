using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using QualaTix.Mqtt;
using Xunit;

namespace QualaTix.Tests.Mqtt
{
    /// <summary>Makes sure the test broker of .ci/broker.sh listens, starting it when its port is closed.</summary>
    public class MqttBroker
    {
        public const int Port = 18883;
        public const string User = "qualatix", Password = "qualatix-test";

        public MqttBroker()
        {
            try
            {
                // An open port means the broker already runs, so nothing is started.
                using (new TcpClient("127.0.0.1", Port)) return;
            }
            catch (SocketException)
            {
            }

            // Walks up from the test binaries until a folder holds .ci/broker.sh.
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, ".ci", "broker.sh"))) root = root.Parent;
            using (var p = Process.Start(new ProcessStartInfo("bash", ".ci/broker.sh") { WorkingDirectory = root.FullName, UseShellExecute = false }))
            {
                // The script has 60 s to finish, and it must exit with code 0.
                Assert.True(p.WaitForExit(60000) && p.ExitCode == 0, ".ci/broker.sh failed");
            }
        }

        /// <summary>Publishes each payload, in order, at QoS 1 to the topic from outside (mosquitto_pub over TLS).</summary>
        public static void Publish(string topic, params string[] payloads)
        {
            // -l sends each stdin line as its own message, so a payload must not hold a line
            // break.
            var start = new ProcessStartInfo("mosquitto_pub",
                $"-h 127.0.0.1 -p {Port} --capath /etc/ssl/certs -u {User} -P {Password} -q 1 -t {topic} -l")
            { UseShellExecute = false, RedirectStandardInput = true };
            using (var p = Process.Start(start))
            {
                foreach (var payload in payloads) p.StandardInput.WriteLine(payload);
                // Closing stdin ends mosquitto_pub's input so that it can exit.
                p.StandardInput.Close();
                Assert.True(p.WaitForExit(10000) && p.ExitCode == 0, "mosquitto_pub failed");
            }
        }
    }

    public class TalviRelMqttClientTests : IClassFixture<MqttBroker>
    {
        private static readonly string Broker = "ssl://localhost:" + MqttBroker.Port; // Mono checks a certificate against a host name, not an IP
        /// <summary>
        /// A topic per test instance, so messages published by other tests never reach this one.
        /// </summary>
        private readonly string _topic = "qualatix/test/" + Guid.NewGuid().ToString("N");
        private readonly BlockingCollection<string> _received = new BlockingCollection<string>();

        private TalviRelMqttClient NewClient() =>
            new TalviRelMqttClient { Id = MqttBroker.User, Password = MqttBroker.Password, ShopIdx = "7", Topic = new[] { _topic } };

        private TalviRelMqttClient Connected()
        {
            var client = NewClient();
            // The handler is attached before Connect, so no message can arrive unseen.
            client.OnMqttMessageEvent += (sender, message) => _received.Add(message);
            // A closed port first: the list is shuffled and each server tried until one connects.
            client.Connect(new List<string> { "ssl://localhost:1", Broker });
            return client;
        }

        private string Next()
        {
            Assert.True(_received.TryTake(out var message, 10000), "no MQTT message arrived");
            return message;
        }

        [Fact]
        public void ConnectsToBrokerListAndDeliversPublishedPayload()
        {
            var refused = NewClient();
            // With only a closed port in the list, Connect throws once every server has failed.
            var e = Assert.Throws<TalviRelMqttException>(() => refused.Connect(new List<string> { "ssl://localhost:1" }));
            Assert.Equal("모든 MQTT 연결에 실패하였습니다.", e.Message);
            refused.Dispose();

            using (var client = Connected())
            {
                Assert.True(client.IsConnected);
                MqttBroker.Publish(_topic, "{\"meta\":{\"action\":\"MESSAGE\"},\"data\":{\"message\":\"안녕\"}}");
                Assert.Equal("{\"meta\":{\"action\":\"MESSAGE\"},\"data\":{\"message\":\"안녕\"}}", Next());
            }
        }

        [Fact]
        public void RepeatedAndHealthCheckPayloadsAreDropped()
        {
            const string a = "{\"meta\":{\"action\":\"ORDER\"},\"data\":{\"orderIdx\":1}}";
            const string b = "{\"meta\":{\"action\":\"ORDER\"},\"data\":{\"orderIdx\":2}}";
            using (Connected())
            {
                // A health check neither arrives nor clears the last payload; only the last one is remembered.
                MqttBroker.Publish(_topic, a, a, "{\"meta\":{\"ACTION\":\"HealthCheck\"}}", a, b, a);
                // The second a repeats the first. The health check is dropped and leaves a as the
                // last, so the third a is dropped too. b differs, and the final a differs from b.
                Assert.Equal(new[] { a, b, a }, new[] { Next(), Next(), Next() });
                Assert.Empty(_received);
            }
        }

        [Fact]
        public void DisposeLeavesNoConnectionBehind()
        {
            var client = Connected();
            // Exactly one socket: the try on the closed port leaves none behind.
            Assert.Equal(1, OwnLinksToBroker());

            client.Dispose();

            Assert.False(client.IsConnected);
            Assert.Equal(0, OwnLinksToBroker());
        }

        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        /// <summary>This process's open TCP sockets to the broker port (Linux /proc).</summary>
        private static int OwnLinksToBroker()
        {
            var inodes = new HashSet<string>();
            foreach (var fd in Directory.GetFileSystemEntries("/proc/self/fd"))
            {
                // A link such as "socket:[12345]" fits in 64 bytes.
                var buffer = new byte[64];
                var n = readlink(fd, buffer, buffer.Length);
                var target = n > 0 ? Encoding.ASCII.GetString(buffer, 0, n) : "";
                // Keeps the inode between the brackets: "socket:[12345]" gives "12345".
                if (target.StartsWith("socket:[")) inodes.Add(target.Substring(8, target.Length - 9));
            }
            // /proc writes ports as four upper-case hex digits, so 18883 becomes ":49C3".
            var remote = ":" + MqttBroker.Port.ToString("X4");
            // These tables cover the whole network namespace, and Skip(1) drops their header row.
            // Column 2 is the remote address and column 9 the inode, so only this process's
            // sockets to the broker port count.
            return new[] { "/proc/self/net/tcp", "/proc/self/net/tcp6" }.Where(File.Exists)
                .SelectMany(f => File.ReadAllLines(f).Skip(1))
                .Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Count(cols => cols[2].EndsWith(remote) && inodes.Contains(cols[9]));
        }
    }
}
