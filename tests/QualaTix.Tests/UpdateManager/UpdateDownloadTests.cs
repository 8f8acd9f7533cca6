using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using QualaTix.Tests.Api;
using QualaTix.UpdateManager;
using Xunit;

namespace QualaTix.Tests.UpdateManager
{
    /// <summary>
    /// Runs alone: the download's events go through the thread pool, which the other test
    /// classes' blocking waits could starve.
    /// </summary>
    [CollectionDefinition("UpdateManager", DisableParallelization = true)]
    public class UpdateManagerCollection { }

    [Collection("UpdateManager")]
    public class UpdateDownloadTests
    {
        /// <summary>
        /// Stands where the window's dispatcher is: runs WebClient's posted events on the thread
        /// pool and keeps what the completion handler threw (under Mono it cannot load, as it names
        /// WPF's Application).
        /// </summary>
        private sealed class PostingContext : SynchronizationContext
        {
            public readonly ManualResetEventSlim Completed = new ManualResetEventSlim();

            public override void Post(SendOrPostCallback d, object state)
            {
                // Each posted callback runs on the thread pool, and whatever it throws is dropped.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { d(state); }
                    catch (Exception) { }
                    // Set only after the completion callback has run, whether it threw or not.
                    if (state is System.ComponentModel.AsyncCompletedEventArgs) Completed.Set();
                });
            }
        }

        [Fact]
        public void UpdateUrlIsDownloadedIntoTheProgramFolderWithProgress()
        {
            int port = ApiFixture.FreePort();
            // 256 KiB, with the byte values cycling through 0..255.
            byte[] package = Enumerable.Range(0, 256 * 1024).Select(i => (byte)i).ToArray();
            string target = AppDomain.CurrentDomain.BaseDirectory + "QualaTixSetupTest.msi";
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var canServe = new ManualResetEventSlim();
            Task.Run(() =>
            {
                var context = listener.GetContext();
                // The reply waits, for at most 10 s, until the test has attached its handler.
                canServe.Wait(TimeSpan.FromSeconds(10));
                context.Response.ContentLength64 = package.Length;
                context.Response.OutputStream.Write(package, 0, package.Length);
                context.Response.Close();
            });
            var previous = SynchronizationContext.Current;
            var posting = new PostingContext();
            try
            {
                // WebClient picks up the current context when the download starts, so the context
                // is set only around the constructor that starts it.
                SynchronizationContext.SetSynchronizationContext(posting);
                var vm = new MainWindowVM($"http://127.0.0.1:{port}/update/QualaTixSetupTest.msi");
                SynchronizationContext.SetSynchronizationContext(previous);
                var changed = new List<string>();
                vm.PropertyChanged += (s, e) => { lock (changed) changed.Add(e.PropertyName); };
                // From here the server may answer, so no progress event can be missed.
                canServe.Set();

                // On a timeout, the failure shows the window's UpdateMessage.
                Assert.True(posting.Completed.Wait(TimeSpan.FromSeconds(20)), vm.UpdateMessage);
                Assert.Equal(100, vm.ProgressBarValue);
                Assert.Contains("", changed); // the project's own CallerMemberName leaves the name empty: every binding refreshes
                Assert.Equal(package, File.ReadAllBytes(target));
            }
            finally
            {
                // Set back again in case the constructor threw.
                SynchronizationContext.SetSynchronizationContext(previous);
                listener.Close();
                File.Delete(target);
            }
        }

        [Fact]
        public void MissingUpdateUrlGivesItsMessage()
        {
            Assert.Equal("업데이트 Url 정보를 찾을 수 없습니다.", new MainWindowVM(null).UpdateMessage);
        }
    }
}
