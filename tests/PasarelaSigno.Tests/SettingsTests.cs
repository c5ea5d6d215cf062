/*
 * Tests how the service loads per-issuer settings from the registry, refreshes them from a remote
 * URL and maps service ids to proxy ids. The Gateway fixture owns the registry key and an HTTP
 * folder. Each test edits the registry values Settings, TimeStamp and URLConfig before running the
 * LOCAL command, then reads back what was stored.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace PasarelaSigno.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Runs the LOCAL "exit 0" command for an issuer and returns the DoService code, so "0"
        /// means the issuer's settings were found and "-2" means they were not.
        /// </summary>
        private static string LocalApplication(string issuer)
        {
            IPasarelaSigno service = new Service();
            service.SetEmisor(issuer);
            service.SetIdServicio("LOCAL");
            service.SetLogFile(Path.Combine(Path.GetTempPath(), "gateway.log"));
            service.SetXmlString("-c \"exit 0\"");
            return service.DoService();
        }

        [Fact]
        public void SettingsAreReadPerIssuer()
        {
            using (new Gateway())
            {
                Assert.Equal("0", LocalApplication(Gateway.Issuer));
                // N0002 has no entry in the fixture settings, so the run is expected to return
                // "-2".
                Assert.Equal("-2", LocalApplication("N0002"));
            }
        }

        [Fact]
        public void EmptyTimeStampFetchesTheSettingsAndWritesThemBack()
        {
            using (var gateway = new Gateway())
            {
                gateway.Write("remote.xml", gateway.ExampleSettings());
                // The registry holds an empty settings element and an empty TimeStamp, which makes
                // the run fetch the settings from URLConfig.
                Registry.SetValue(Gateway.Key, "Settings", "<settings xmlns=\"urn:quavifen:signo:signogate\" />");
                Registry.SetValue(Gateway.Key, "TimeStamp", string.Empty);
                Registry.SetValue(Gateway.Key, "URLConfig", "http://127.0.0.1:" + gateway.Port + "/remote.xml");

                Assert.Equal("0", LocalApplication(Gateway.Issuer));
                Assert.Contains("<config id=\"N0001\">", Gateway.Stored("Settings"));
                // A successful fetch is expected to store today's date as yyyyMMdd and replace
                // URLConfig with the settings.xml address.
                Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), Gateway.Stored("TimeStamp"));
                Assert.Equal("http://127.0.0.1:" + gateway.Port + "/settings.xml", Gateway.Stored("URLConfig"));
            }
        }

        [Fact]
        public void SettingsOfTodayOrAnUnreachableUpdateServiceKeepTheRegistryCopy()
        {
            using (var gateway = new Gateway())
            {
                string url = "http://127.0.0.1:" + gateway.Port + "/remote.xml";
                // The remote copy is release 2, but the stored copy is expected to stay at release
                // 1 because its TimeStamp is current.
                gateway.Write("remote.xml", gateway.ExampleSettings().Replace("<release>1</release>", "<release>2</release>"));
                Registry.SetValue(Gateway.Key, "URLConfig", url);
                Assert.Equal("0", LocalApplication(Gateway.Issuer));
                Assert.Contains("<release>1</release>", Gateway.Stored("Settings"));

                gateway.StopDispatcher();
                // With an empty TimeStamp and the dispatcher stopped, the fetch fails, so the run
                // still succeeds from the stored copy and no registry value changes.
                Registry.SetValue(Gateway.Key, "TimeStamp", string.Empty);
                Assert.Equal("0", LocalApplication(Gateway.Issuer));
                Assert.Contains("<release>1</release>", Gateway.Stored("Settings"));
                Assert.Equal(string.Empty, Gateway.Stored("TimeStamp"));
                Assert.Equal(url, Gateway.Stored("URLConfig"));
            }
        }

        [Fact]
        public void ProxyIdFallsBackToTheDefaultService()
        {
            using (var gateway = new Gateway())
            {
                Assert.Equal("IndicesLocalApplication", new Settings(Gateway.Issuer).GetProxyId("LOCAL"));
                // An unknown service id falls back to the entry whose id is "default".
                Assert.Equal("IndicesRemoteService", new Settings(Gateway.Issuer).GetProxyId("OTRO"));

                Registry.SetValue(Gateway.Key, "Settings", gateway.ExampleSettings().Replace("<service id=\"default\">", "<service id=\"antiguo\">"));
                // Once that entry is renamed there is no fallback, so GetProxyId returns null.
                Assert.Null(new Settings(Gateway.Issuer).GetProxyId("OTRO"));
            }
        }
    }
}
