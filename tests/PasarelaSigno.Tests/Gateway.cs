using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Microsoft.Win32;
using ServiceDispatcherStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PasarelaSigno.Tests
{
    /// <summary>
    /// Seeds the registry with the example settings, pointed at a stand-in dispatcher on a free
    /// loopback port and at a folder of the test's own, and removes both afterwards. The tests
    /// run with HOME set to an empty folder, so this is never the registry of the user.
    /// </summary>
    internal sealed class Gateway : IDisposable
    {
        public const string Key = @"HKEY_CURRENT_USER\Software\QUAVIFEN\PasarelaSigno";
        public const string Issuer = "N0001";

        public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        public readonly int Port;
        private StandInDispatcher dispatcher;

        public Gateway(bool startDispatcher = true)
        {
            Directory.CreateDirectory(Folder);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            if (startDispatcher)
                dispatcher = new StandInDispatcher(Port, Folder);

            Registry.SetValue(Key, "Settings", ExampleSettings());
            Registry.SetValue(Key, "TimeStamp", DateTime.Now.ToString("yyyyMMdd"));
            Registry.SetValue(Key, "URLConfig", string.Empty);
        }

        public string ExampleSettings()
        {
            return File.ReadAllText(Example("settings.xml"))
                .Replace("127.0.0.1:8001", "127.0.0.1:" + Port)
                .Replace("<path>./</path>", "<path>" + Folder + "/</path>");
        }

        public static string Example(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example", name);
        }

        public string Write(string name, string contents)
        {
            string path = Path.Combine(Folder, name);
            File.WriteAllText(path, contents);
            return path;
        }

        /// <summary>
        /// The text of the first element with this local name.
        /// </summary>
        public static string Value(string xml, string name)
        {
            return XDocument.Parse(xml).Descendants().First(e => e.Name.LocalName == name).Value;
        }

        /// <summary>
        /// The registry value of this name, or null.
        /// </summary>
        public static string Stored(string name)
        {
            return (string)Registry.GetValue(Key, name, null);
        }

        public void StopDispatcher()
        {
            dispatcher.Dispose();
        }

        public void Dispose()
        {
            dispatcher?.Dispose();
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\QUAVIFEN\PasarelaSigno", false);
            Directory.Delete(Folder, true);
        }
    }
}
