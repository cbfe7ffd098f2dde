using System.IO;
using System.Net;
using System.Net.Sockets;
using Dravelor;
using DravelorApi;
using Xunit;

// The tests share one database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dravelor.Tests
{
    /// <summary>The example's sample data, loaded afresh, and the web service stand-in on a free
    /// port of 127.0.0.1.</summary>
    internal static class Sample
    {
        public const string Token = "sample-token";

        private static string File(string name)
        {
            var dir = new DirectoryInfo(System.AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "example"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "example", name);
        }

        public static void Load() => new OCS.DataConnectionOCS().Exec(System.IO.File.ReadAllText(File("pelmeno-sample.sql")));

        public static string FreeUrl()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return $"http://127.0.0.1:{port}";
        }

        public static DravelorApiServer StartApi(string url) => new DravelorApiServer(File("dravelor-data.json"), Token, url);

        /// <summary>Loads the sample, saves its settings pointing at url, and returns a new
        /// controller, as the host program makes it.</summary>
        public static DravelorControler Controler(string url)
        {
            Load();
            var controler = new DravelorControler();
            controler.SetRootEndPoint(url);
            controler.SaveConfig();
            return new DravelorControler();
        }
    }
}
