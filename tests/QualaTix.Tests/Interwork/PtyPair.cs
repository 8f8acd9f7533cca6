using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace QualaTix.Tests.Interwork
{
    /// <summary>
    /// A linked pseudo-terminal pair made by socat: the code under test opens Port as a serial
    /// device, and the test writes what the device would send into the other end.
    /// </summary>
    internal sealed class PtyPair : IDisposable
    {
        private readonly Process _socat;
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pty" + Guid.NewGuid().ToString("N"));

        public string Port => Path.Combine(_dir, "port");
        private string Peer => Path.Combine(_dir, "peer");

        public PtyPair()
        {
            Directory.CreateDirectory(_dir);
            _socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={Peer} pty,raw,echo=0,link={Port}") { UseShellExecute = false });
            for (int i = 0; i < 100 && !(File.Exists(Port) && File.Exists(Peer)); i++)
            {
                Thread.Sleep(50);
            }
        }

        public void Write(byte[] data)
        {
            using (var peer = new FileStream(Peer, FileMode.Open, FileAccess.Write))
            {
                peer.Write(data, 0, data.Length);
            }
        }

        public void Dispose()
        {
            if (!_socat.HasExited)
            {
                _socat.Kill();
            }
            _socat.WaitForExit(2000);
            _socat.Dispose();
            Directory.Delete(_dir, true);
        }
    }
}
