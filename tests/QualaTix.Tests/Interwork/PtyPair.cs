using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaTix.Tests.Interwork
{
    /// <summary>
    /// A linked pseudo-terminal pair made by socat: the code under test opens Port as a serial
    /// device, and the test writes what the device would send into the other end.
    /// </summary>
    internal sealed class PtyPair : IDisposable
    {
        private readonly Process _socat;
        /// <summary>
        /// A fresh folder for each pair, so pairs made by tests running side by side never share
        /// link names.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pty" + Guid.NewGuid().ToString("N"));
        private readonly string _portName;
        private FileStream _reader;

        public string Port => Path.Combine(_dir, _portName);
        private string Peer => Path.Combine(_dir, "peer");

        /// <param name="portName">e.g. "COM1" for a printer: PrintObject opens a port whose name holds "COM" as a serial port.</param>
        public PtyPair(string portName = "port")
        {
            _portName = portName;
            Directory.CreateDirectory(_dir);
            // raw and echo=0 on both ends: bytes pass through unchanged, and nothing written is
            // echoed back to its writer.
            _socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={Peer} pty,raw,echo=0,link={Port}") { UseShellExecute = false });
            // Waits at most 100 × 50 ms = 5 s for socat to create both links. If they never
            // appear, the constructor still returns.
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

        /// <summary>Reads, in the background, what the code under test writes to Port.</summary>
        public List<byte> StartReading()
        {
            // The background task fills this list under its own lock, so callers must lock it too
            // while reading it.
            var received = new List<byte>();
            _reader = new FileStream(Peer, FileMode.Open, FileAccess.Read);
            Task.Run(() =>
            {
                byte[] buffer = new byte[4096];
                int count;
                try
                {
                    // Read returns 0 or throws once _reader is disposed, which ends this loop. The
                    // exception is dropped.
                    while ((count = _reader.Read(buffer, 0, buffer.Length)) > 0)
                        lock (received) received.AddRange(buffer.Take(count));
                }
                catch (Exception) { }
            });
            return received;
        }

        public void Dispose()
        {
            // The reader goes first, so the background read ends before socat and the links go
            // away.
            _reader?.Dispose();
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
