using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

namespace WellbeingMobile.Tests.Cloud
{
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class CloudCollection : ICollectionFixture<CloudStandIn>
    {
        // One stand-in for the whole run, for the cloud and the screen tests alike. Not run beside
        // other tests: the app's service locator (MvvmMobile's Resolver) and the phone stand-in are static.
        public const string Name = "Cloud stand-in";
    }

    /// <summary>
    /// Runs the built cloud stand-in (stubs/CloudServer) as a child process on a free loopback port,
    /// its appliance side on a loopback address of this run's own, for the tests of the collection,
    /// and stops it afterwards. It also stops when this process dies: its standard input closes.
    /// </summary>
    public sealed class CloudStandIn : IDisposable
    {
        public static readonly string BaseUrl = FreeLoopbackUrl();
        public static readonly string ApplianceAddress = $"127.{Random.Shared.Next(1, 255)}.{Random.Shared.Next(0, 256)}.{Random.Shared.Next(1, 255)}";
        private static readonly string DataHome = Path.Combine(Path.GetTempPath(), "wellbeing-tests-" + Guid.NewGuid().ToString("N"));

        private readonly Process _server;
        private readonly ConcurrentQueue<string> _output = new ConcurrentQueue<string>();

        /// <summary>
        /// Runs when this test assembly is first used, so before anything touches the app's
        /// CloudConstants (which read WELLBEING_CLOUD_URL once) or the Preferences/SecureStorage files.
        /// </summary>
        [ModuleInitializer]
        internal static void PointTheAppAtTheStandIn()
        {
            Environment.SetEnvironmentVariable("WELLBEING_CLOUD_URL", BaseUrl);
            Environment.SetEnvironmentVariable("WELLBEING_APPLIANCE_ADDRESS", ApplianceAddress);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
        }

        public CloudStandIn()
        {
            var dll = typeof(CloudStandIn).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .Single(a => a.Key == "CloudServerPath").Value;
            Assert.True(File.Exists(dll), $"The cloud stand-in is not built at '{dll}'.");

            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = Path.GetDirectoryName(dll),
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.ArgumentList.Add(dll);
            start.ArgumentList.Add("--urls");
            start.ArgumentList.Add(BaseUrl);
            start.ArgumentList.Add("--StopWhenInputCloses=true");
            start.Environment["WELLBEING_CLOUD_URL"] = BaseUrl;
            start.Environment["WELLBEING_APPLIANCE_ADDRESS"] = ApplianceAddress;
            start.Environment["XDG_DATA_HOME"] = DataHome;

            _server = Process.Start(start);
            _server.OutputDataReceived += (s, e) => Keep(e.Data);
            _server.ErrorDataReceived += (s, e) => Keep(e.Data);
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();

            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (true)
            {
                Assert.False(_server.HasExited, "The cloud stand-in stopped:\n" + Output);
                try
                {
                    if (http.GetAsync(BaseUrl + "healthchecks").Result.StatusCode == HttpStatusCode.OK) break;
                }
                catch (AggregateException) { }
                Assert.True(DateTime.UtcNow < deadline, "The cloud stand-in does not answer:\n" + Output);
                Thread.Sleep(200);
            }
        }

        public string Output => string.Join("\n", _output);

        public void Dispose()
        {
            if (!_server.HasExited)
            {
                _server.Kill(entireProcessTree: true);
                _server.WaitForExit(10000);
            }
            _server.Dispose();
            try { Directory.Delete(DataHome, true); } catch (IOException) { }
        }

        private void Keep(string line)
        {
            if (line == null) return;
            _output.Enqueue(line);
            while (_output.Count > 200) _output.TryDequeue(out _);
        }

        private static string FreeLoopbackUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}/";
        }
    }
}
