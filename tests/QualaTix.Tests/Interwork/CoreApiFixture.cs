using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using QualaTix.Common;
using QualaTix.Core;
using QualaTix.Stubs;
using Xunit;

namespace QualaTix.Tests.Interwork
{
    /// <summary>The API stand-in on a free local port, with Core (a process-wide singleton) pointed at it.</summary>
    public sealed class CoreApiFixture : IDisposable
    {
        // xunit runs a shadow copy of the assemblies, so the seed file is named from the base directory.
        public ApiServer Api { get; } = new ApiServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ApiData.json"));
        public BrideVexCore Core => BrideVexCore.Instance;

        public CoreApiFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Api.Start(port);
        }

        /// <summary>Fresh seed data and a fresh session, as the program has after sign-in.</summary>
        public void SignIn()
        {
            Api.Reset();
            Core.SetApiAddress(Api.BaseAddress);
            Core.Login("shop01", "pass1234", "127.0.0.1", "00-11-22-33-44-55", "test-pc", "1.0.0", "interwork".ToEncrypt());
        }

        public void Dispose() => Api.Dispose();
    }

    /// <summary>Tests that drive BrideVexCore.Instance run one at a time.</summary>
    [CollectionDefinition("BrideVexCore")]
    public class BrideVexCoreCollection : ICollectionFixture<CoreApiFixture>
    {
    }
}
