// The tests' one helper: a fresh data folder and the news server stand-in once per run, and a fresh phone per test.
using System;
using System.IO;
using System.Linq;
using StandIn;
using Xunit;
using ZenriRen.Util;

// The device is one static Device.Current whose main thread is the test thread, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenriRen.Tests
{
    public sealed class PhoneFixture : IDisposable
    {
        /// <summary>
        /// Runs before anything touches the app: the runtime keeps LocalApplicationData and the
        /// IsolatedStorage root for the whole process, so XDG_DATA_HOME is set here once.
        /// </summary>
        public PhoneFixture()
        {
            DataHome = Directory.CreateTempSubdirectory("zenriren-tests-").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
            Server = NewsServer.Server.Start(0, null, Log);
            Environment.SetEnvironmentVariable("BRATAVEL_SERVICE_URL", Server.Url + "api/");
        }

        public string DataHome { get; }
        public NewsServer.Server Server { get; private set; }
        public ServerLog Log { get; } = new ServerLog();

        /// <summary>Starts the server again on the port it had, after a test stopped it.</summary>
        public void RestartServer()
        {
            Server = NewsServer.Server.Start(Server.Port, null, Log);
        }

        /// <summary>A phone with an empty data folder, the app launched on it.</summary>
        public Device NewPhone(int width = 1080, int height = 1920, float density = 3)
        {
            var folder = new DirectoryInfo(DataHome);
            foreach (var dir in folder.GetDirectories()) dir.Delete(true);
            foreach (var file in folder.GetFiles()) file.Delete();
            // The notification sound clock lives in a static; a fresh phone starts as a fresh process.
            APHUtilities.NotificationDatetime = default(DateTime);
            var phone = new Device(typeof(MainActivity).Assembly, AppContext.BaseDirectory, Server.Url, width, height, density);
            Assert.Equal(DataHome, phone.DataFolder);
            phone.Launch();
            return phone;
        }

        public void Dispose()
        {
            Server.Stop();
            try { Directory.Delete(DataHome, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture>
    {
    }

    /// <summary>The server's log, written from its threads and read by the tests.</summary>
    public sealed class ServerLog : StringWriter
    {
        public override void Write(char value) { lock (this) base.Write(value); }
        public override void Write(string value) { lock (this) base.Write(value); }
        public override void Write(char[] buffer, int index, int count) { lock (this) base.Write(buffer, index, count); }
        public override void WriteLine(string value) { lock (this) { base.Write(value); base.Write(NewLine); } }
        public override string ToString() { lock (this) return base.ToString(); }

        public string[] Lines => ToString().Split(NewLine, StringSplitOptions.RemoveEmptyEntries);

        /// <summary>How many lines start with the text.</summary>
        public int Count(string start) => Lines.Count(line => line.StartsWith(start, StringComparison.Ordinal));
    }
}
