/*
 * Integration tests drive the gateway service end to end through a disposable Gateway fixture,
 * using both the XML request entry point Run and the setter-based IPasarelaSigno interface. Each
 * test opens the fixture in a using block and reads example files from it. It then checks the
 * response fields with Gateway.Value, or checks the string status codes returned by the interface.
 * Those codes are "0" on success, "-2" without settings, "-3" for an unreadable input file, "-4"
 * for a service with no proxy and "-6" for a failed attachment or dispatcher.
 */
using System.IO;
using System.Xml.Linq;
using PasarelaSigno.Documents;
using PasarelaSigno.Proxies;
using Xunit;

namespace PasarelaSigno.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Builds a service through the setter interface with every field a run needs; only the
        /// service id and log file vary between tests, and callers may overwrite any setting before
        /// the next DoService.
        /// </summary>
        private static IPasarelaSigno Legacy(string service, string logFile)
        {
            IPasarelaSigno gateway = new Service();
            gateway.SetEmisor(Gateway.Issuer);
            gateway.SetIdServicio(service);
            gateway.SetAplicacion("Pruebas");
            gateway.SetVersionAplicacion("1.0");
            gateway.SetProveedor("Quavifen");
            gateway.SetCodigoNotario("CUV-01");
            gateway.SetApiKey("clave");
            gateway.SetTimeOut(30);
            gateway.SetLogFile(logFile);
            gateway.SetLogLevel("2");
            return gateway;
        }

        [Fact]
        public void RunSendsTheRequestToTheRemoteDispatcherAndReturnsItsAnswer()
        {
            using (var gateway = new Gateway())
            {
                // Adds an id attribute to the request root so the test can check that Run copies
                // the request id onto the response root.
                string request = File.ReadAllText(Gateway.Example("request-indices.xml")).Replace("<request ", "<request id=\"R1\" ");
                string response = new Service().Run(request);

                Assert.Equal("R1", (string)XDocument.Parse(response).Root.Attribute("id"));
                Assert.Equal("INDICES", Gateway.Value(response, "SERVICIO"));
                Assert.Equal("CUV-HEAD-01", Gateway.Value(response, "CUV"));
                Assert.Equal(Gateway.Issuer, Gateway.Value(response, "EMISOR"));
                Assert.Equal("IND_UNICO", Gateway.Value(response, "DOCUMENTO"));
            }
        }

        [Fact]
        public void AcafeRequestWithoutCuvTakesItFromTheGepDocument()
        {
            using (var gateway = new Gateway())
            {
                // The ACAFE example carries no cuv element, so the expected CUV-GEP-01 has to come
                // from the GEP document.
                string response = new Service().Run(File.ReadAllText(Gateway.Example("request-acafe.xml")));

                Assert.Equal("ACAFE", Gateway.Value(response, "SERVICIO"));
                Assert.Equal("CUV-GEP-01", Gateway.Value(response, "CUV"));
                Assert.Equal("INSERCION_PODERES", Gateway.Value(response, "DOCUMENTO"));
            }
        }

        [Fact]
        public void RemoteProxiesBuiltTogetherKeepTheirOwnDocumentPaths()
        {
            using (new Gateway())
            {
                // Removing the cuv element stops the header value CUV-HEAD-01 from winning, so the
                // CUV must be read from the indices document.
                string request = File.ReadAllText(Gateway.Example("request-indices.xml")).Replace("<cuv>CUV-HEAD-01</cuv>", "");
                var indices = new IndicesRemoteServiceProxy { ServiceSettings = new Settings(Gateway.Issuer), Request = new Request(request), Id = "IndicesRemoteService" };
                // Builds a second proxy of another type after the first one; the assertion checks
                // that this does not redirect the indices proxy's document paths.
                new AcafeRemoteServiceProxy();

                Assert.Equal("CUV-IND-01", Gateway.Value(indices.GetResponse().OuterXml, "CUV"));
            }
        }

        [Fact]
        public void ExceptionsShowTheirMessageAndTheirOwnReason()
        {
            // ToString is expected to give the message followed by the exception's own reason in
            // parentheses, whatever the inner exception is.
            Assert.Equal("Dato (Input is not valid.)", new PasarelaSignoBadInputException("Dato", new IOException()).ToString());
            Assert.EndsWith("(Service is not recognized.)", new PasarelaSignoBadServiceException().ToString());
        }

        [Fact]
        public void LocalServiceSendsTheDocumentAsDimeAttachmentAndSavesWhatComesBack()
        {
            using (var gateway = new Gateway())
            {
                IPasarelaSigno service = Legacy("PLATON", Path.Combine(gateway.Folder, "gateway.log"));
                // SetXmlFile returns "0" when the file can be read; a missing file gives "-3".
                Assert.Equal("0", service.SetXmlFile(Gateway.Example("indice.xml")));
                service.SetDocumentos(new[] { gateway.Write("documento.txt", "contenido del documento") });

                Assert.Equal("0", service.DoService());
                string response = service.GetXmlResponse();
                Assert.Equal("http://gateway.example/XML/process", Gateway.Value(response, "ACCION"));
                Assert.Equal("1", Gateway.Value(response, "ADJUNTOS"));
                Assert.Equal(Gateway.Issuer, Gateway.Value(response, "NOTARIA"));
                // The response attachment is expected to be saved in the fixture folder as
                // DownFile000.bin, numbered from zero.
                Assert.Equal("contenido del documento", File.ReadAllText(Path.Combine(gateway.Folder, "DownFile000.bin")));
            }
        }

        [Fact]
        public void LocalApplicationAnswersWithTheExitCodeOfItsCommand()
        {
            using (var gateway = new Gateway())
            {
                IPasarelaSigno service = Legacy("LOCAL", Path.Combine(gateway.Folder, "gateway.log"));
                // For LOCAL the data is a command line, and the response is the command's exit
                // code as a string.
                service.SetXmlString("-c \"exit 0\"");
                Assert.Equal("0", service.DoService());
                Assert.Equal("0", service.GetXmlResponse());

                // The same instance is reused: the command read from local.txt replaces the
                // earlier one and is expected to exit with 3.
                Assert.Equal("0", service.SetXmlFile(Gateway.Example("local.txt")));
                Assert.Equal("0", service.DoService());
                Assert.Equal("3", service.GetXmlResponse());
            }
        }

        [Fact]
        public void ServiceWithoutProxyFails()
        {
            using (var gateway = new Gateway())
            {
                string request = File.ReadAllText(Gateway.Example("request-indices.xml")).Replace("<service>INDICES</service>", "<service>BAJA</service>");
                // Run reports a service with no proxy inside its response text instead of
                // throwing.
                Assert.Contains("PasarelaSignoBadServiceException", new Service().Run(request));

                IPasarelaSigno service = Legacy("BAJA", Path.Combine(gateway.Folder, "gateway.log"));
                service.SetXmlFile(Gateway.Example("indice.xml"));
                Assert.Equal("-4", service.DoService());
                // After a failed DoService the stored response stays null.
                Assert.Null(service.GetXmlResponse());
            }
        }

        [Fact]
        public void LegacyCodesForMissingSettingsAndInput()
        {
            // No Gateway fixture is opened here, so no settings exist for the issuer and DoService
            // returns "-2" even though the data was accepted.
            IPasarelaSigno service = Legacy("LOCAL", Path.Combine(Path.GetTempPath(), "gateway.log"));
            Assert.Equal("0", service.Init("PasarelaWeb.ini"));
            Assert.Equal("-3", service.SetXmlFile(Path.Combine(Path.GetTempPath(), "no-such-file.xml")));
            Assert.Equal("0", service.SetXmlString("-c \"exit 0\""));
            Assert.Equal("-2", service.DoService());
        }

        [Fact]
        public void LogFileAndLevelComeFromTheRequest()
        {
            using (var gateway = new Gateway())
            {
                string log = Path.Combine(gateway.Folder, "info.log");
                IPasarelaSigno service = Legacy("LOCAL", log);
                // Level "1" is expected to write Info lines but no Debug lines.
                service.SetLogLevel("1");
                service.SetXmlString("-c \"exit 0\"");
                Assert.Equal("0", service.DoService());
                string written = File.ReadAllText(log);
                Assert.Contains("[Info] PasarelaSigno service is up and running.", written);
                Assert.DoesNotContain("[Debug]", written);

                log = Path.Combine(gateway.Folder, "error.log");
                // Log file and level are read again on every DoService, so each run below writes
                // to its own file.
                service.SetLogFile(log);
                // Level "0" keeps only Error lines; the "-4" failure from BAJA is expected to be
                // logged as a GetResponse error.
                service.SetLogLevel("0");
                service.SetIdServicio("BAJA");
                Assert.Equal("-4", service.DoService());
                written = File.ReadAllText(log);
                Assert.Contains("[Error] GetResponse", written);
                Assert.DoesNotContain("[Info]", written);

                log = Path.Combine(gateway.Folder, "debug.log");
                service.SetLogFile(log);
                // Level "9" is expected to include Debug lines, among them the raw response.
                service.SetLogLevel("9");
                service.SetIdServicio("LOCAL");
                Assert.Equal("0", service.DoService());
                Assert.Contains("[Debug] PasarelaWeb response: 0", File.ReadAllText(log));
            }
        }

        [Fact]
        public void DataNamingAFileIsReadFromThatFile()
        {
            using (var gateway = new Gateway())
            {
                IPasarelaSigno service = Legacy("INDICES", Path.Combine(gateway.Folder, "gateway.log"));
                // The string passed is a path, and the test expects the data to be read from that
                // file rather than parsed as XML.
                service.SetXmlString(Gateway.Example("indice.xml"));

                Assert.Equal("0", service.DoService());
                Assert.Equal("IND_UNICO", Gateway.Value(service.GetXmlResponse(), "DOCUMENTO"));
            }
        }

        [Fact]
        public void MissingAttachmentOrUnreachableDispatcherFails()
        {
            using (var gateway = new Gateway())
            {
                IPasarelaSigno service = Legacy("PLATON", Path.Combine(gateway.Folder, "gateway.log"));
                service.SetXmlFile(Gateway.Example("indice.xml"));
                service.SetDocumentos(new[] { Path.Combine(gateway.Folder, "missing.pdf") });
                // A missing attachment file makes DoService return "-6".
                Assert.Equal("-6", service.DoService());

                // With the dispatcher stopped, a request that needs no attachment also returns
                // "-6" and leaves the response null.
                gateway.StopDispatcher();
                service = Legacy("INDICES", Path.Combine(gateway.Folder, "gateway.log"));
                service.SetXmlFile(Gateway.Example("indice.xml"));
                Assert.Equal("-6", service.DoService());
                Assert.Null(service.GetXmlResponse());
            }
        }
    }
}
