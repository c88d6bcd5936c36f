/*
 * Starts a stub license server as a Python process on a free local port for each test, routes web
 * requests through it as the default proxy, and checks what LicenseManager reports after each
 * asynchronous call. Wait subscribes to the event a call should raise before starting the call,
 * and fails the test after twenty seconds. Dispose kills the process, so each test has its own
 * server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Preflop_Mage.Tests
{
    /// <summary>
    /// Runs LicenseManager against stubs/license_server.py, reached as the HTTP proxy the way the program is started.
    /// </summary>
    public class LicenseManagerTests : IDisposable
    {
        private readonly Process server;

        public LicenseManagerTests()
        {
            int port = FreePort();
            // Four levels up from the test binaries reaches the folder that holds stubs.
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "license_server.py");
            // The path is quoted so that a path with spaces stays one argument, and the port
            // follows as the next one.
            server = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" " + port) { UseShellExecute = false });
            // Polls up to 50 times, 100 ms apart, about five seconds in all; if the server never
            // listens, the test goes on and fails in Wait.
            for (int i = 0; i < 50 && !Listening(port); i++)
                Thread.Sleep(100);
            // The default proxy is process-wide, so requests that use it reach the stub.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            // Completion events then run on the thread pool while the test waits for them.
            SynchronizationContext.SetSynchronizationContext(null);
        }

        public void Dispose()
        {
            // xUnit disposes each test's instance after the test, ending that test's server.
            server.Kill();
        }

        [Fact]
        public void NewDeviceIsFreeAndUnnamed()
        {
            var license = new LicenseManager();
            Wait(h => license.LicenseConfirmed += h, () => license.CheckLicense());

            // A device the server has not seen comes back as Free with X as its name, shown as
            // Free in the holder line.
            Assert.Equal("Success", license.State);
            Assert.Equal("Free", license.status);
            Assert.Equal("X", license.username);
            Assert.Equal("License holder: Free\nStatus: Free\nID: " + license.deviceID.Substring(0, 12), license.GetInfoString());
        }

        [Fact]
        public void StoredNameComesBackOnTheNextCheck()
        {
            var license = new LicenseManager();
            Wait(h => license.LicenseConfirmed += h, () => license.CheckLicense());
            // The name is confirmed through NameUpdated; a second manager then reads it back
            // through the update check, which raises LicenseUpdated.
            Wait(h => license.NameUpdated += h, () => license.UpdateName("Alice"));

            var next = new LicenseManager();
            Wait(h => next.LicenseUpdated += h, () => next.CheckLicense(update: true));

            Assert.Equal("Alice", next.username);
            Assert.Equal("Free", next.status);
            Assert.Equal("License holder: Alice\nStatus: Free\nID: " + next.deviceID.Substring(0, 12), next.GetInfoString());
        }

        [Fact]
        public void UnreachableServerIsAnError()
        {
            // Replaces the proxy set in the constructor with a port nothing listens on, so the
            // request fails and the manager reports Error with a message.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + FreePort());
            var license = new LicenseManager();
            Wait(h => license.LicenseConfirmed += h, () => license.CheckLicense());

            Assert.Equal("Error", license.State);
            Assert.NotEmpty(license.error);
        }

        private static void Wait(Action<EventHandler> subscribe, Action start)
        {
            using (var raised = new ManualResetEventSlim())
            {
                // Subscribing before start means an event raised during or right after the call is
                // not missed; the handle can be set from any thread.
                subscribe((s, e) => raised.Set());
                start();
                Assert.True(raised.Wait(TimeSpan.FromSeconds(20)), "the event was not raised");
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port, read back before the listener closes.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static bool Listening(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (SocketException)
            {
                // A refused connection throws SocketException, meaning the server is not listening
                // yet.
                return false;
            }
        }
    }
}
