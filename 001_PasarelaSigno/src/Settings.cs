/*
 * Keeps one settings XML document for a cadastral code, loaded from the current user's registry
 * and refreshed at most once per day from a remote URL. The constructor drives the flow:
 * LoadSettings reads the stored XML, date stamp and update URL. If the stored stamp differs from
 * today's, GetRemoteRelease fetches a new document over HTTP(S), which replaces the loaded one.
 * UpdateRegistrySettings then writes the document, stamp and update URL back. Every property and
 * lookup formats an XPath with CodigoCatastro and reads or writes the matching node of the loaded
 * document, so all of them depend on that code.
 */
using System;
using System.IO;
using System.Xml;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using Microsoft.Win32;
using System.Reflection;
using PasarelaSigno.Documents;
using PasarelaSigno.Log;
using PasarelaSigno.ServiceDispatcher;
using System.Security.Cryptography;

namespace PasarelaSigno
{
    /// <summary>
    /// Settings is itself the XML document, so each Load call replaces the whole content that the
    /// properties read from.
    /// </summary>
    class Settings : PwDocument
    {
        /// <summary>
        /// Registry key for the different Platform Configuration Settings 
        /// </summary>
        const string SignoGateRegistryKey = "HKEY_CURRENT_USER\\Software\\QUAVIFEN\\PasarelaSigno";
        /// <summary>
        /// Value holding the full settings XML under the registry key above.
        /// </summary>
        const string SignoGateSettingsRegistryValueName = "Settings";
        /// <summary>
        /// Value holding the day stamp of the last refresh attempt, in the same eight-digit form
        /// that the constructor builds.
        /// </summary>
        const string SignoGateSettingsTimeStampName = "TimeStamp";
        /// <summary>
        /// Value holding the URL that GetRemoteRelease downloads from on the next run.
        /// </summary>
        const string SignoGateSettingsUrlUpdateName = "URLConfig";

        /// <summary>
        /// The Internal Location for resource and release information
        /// </summary> 
        const string SettingsResourceLocation = "PasarelaSigno.Resources.Settings.xml";

        #region XPathQueries
        /// <summary>
        /// In these templates {0} is always CodigoCatastro; {1} is a service or proxy id and {2} a
        /// parameter name.
        /// </summary>
        const string ReleaseXPath = "/sg:settings/sg:config[@id='{0}']/sg:meta/sg:release";
        const string LogFileNameXPath = "/sg:settings/sg:config[@id='{0}']/sg:log/sg:filename";
        const string LogLevelXPath = "/sg:settings/sg:config[@id='{0}']/sg:log/sg:level";
        const string AttachmentsPathXPath = "/sg:settings/sg:config[@id='{0}']/sg:attachments/sg:path";
        const string ConnectionProxyXPath = "/sg:settings/sg:config[@id='{0}']/sg:connection/sg:proxy";
        const string ConnectionProxyUserXPath = "/sg:settings/sg:config[@id='{0}']/sg:connection/sg:proxyuser";
        const string ConnectionProxyPassXPath = "/sg:settings/sg:config[@id='{0}']/sg:connection/sg:proxypass";
        const string ConnectionTimeoutXPath = "/sg:settings/sg:config[@id='{0}']/sg:connection/sg:timeout";
        const string ServiceProxyIdXPath = "/sg:settings/sg:config[@id='{0}']/sg:services/sg:service[@id='{1}']/sg:proxy";
        const string SettingsReleaseUpdateServiceUrlXPath = "/sg:settings/sg:config[@id='{0}']/sg:meta/sg:updateservice/sg:release/attribute::url";
        /// <summary>
        /// UpdateRegistrySettings reads this URL and stores it as the next update URL, so the
        /// downloaded document can redirect later refreshes.
        /// </summary>
        const string SettingsSourceUpdateServiceUrlXPath = "/sg:settings/sg:config[@id='{0}']/sg:meta/sg:updateservice/sg:source/attribute::url";
        const string SettingsLastQueryTimeXPath = "/sg:settings/sg:config[@id='{0}']/sg:meta/sg:timestamp";
        const string IpPlatonXPath = "/sg:settings/sg:config[@id='{0}']/sg:platonconfig/sg:ip";
        const string ProxyXPath = "/sg:settings/sg:config[@id='{0}']/sg:proxies/sg:proxy[@id='{1}']/sg:parameters/sg:parameter[@name='{2}']";
        #endregion

        /// <summary>
        /// Holds the stored year, month and day stamp; it is null rather than empty when the
        /// registry value does not exist.
        /// </summary>
        public string UpdateTimeStamp { get; set; }

        public string UrlConfig { get; set; }

        /// <summary>
        /// Selects the config element by its id attribute; set it before touching any other
        /// property.
        /// </summary>
        public string CodigoCatastro { get; set; }

        /// <summary>
        /// Getters like this one return null when the node is absent; setters write into an
        /// existing node and never create one.
        /// </summary>
        public string Release
        {
            get
            {
                string xpathQuery = string.Format(ReleaseXPath, CodigoCatastro);
                XmlNode releaseNode = this.GetNode(xpathQuery);
                return releaseNode?.InnerText;
            }
            set
            {
                string xpathQuery = string.Format(ReleaseXPath, CodigoCatastro);
                this.GetNode(xpathQuery).InnerText = value;
            }
        }
        public string LastQueryTimeStamp
        {
            get
            {
                string xpathQuery = string.Format(SettingsLastQueryTimeXPath, CodigoCatastro);
                XmlNode timeStampNode = this.GetNode(xpathQuery);
                return timeStampNode?.InnerText;
            }
            set
            {
                string xpathQuery = string.Format(SettingsLastQueryTimeXPath, CodigoCatastro);
                this.GetNode(xpathQuery).InnerText = value;
            }
        }
        public string AttachmentsPath
        {
            get
            {
                string xpathQuery = string.Format(AttachmentsPathXPath, CodigoCatastro);
                XmlNode attachmentsPathNode = this.GetNode(xpathQuery);
                return attachmentsPathNode?.InnerText;
            }
            set
            {
                string xpathQuery = string.Format(AttachmentsPathXPath, CodigoCatastro);
                this.GetNode(xpathQuery).InnerText = value;
            }

        }
        /// <summary>
        /// Setting this also points the global Logger at the new file, so the document and the
        /// logger stay in step.
        /// </summary>
        public string LogFileName
        {
            get
            {
                string xpathQuery = string.Format(LogFileNameXPath, CodigoCatastro);
                XmlNode logFileNameNode = this.GetNode(xpathQuery);
                return logFileNameNode?.InnerText;
            }
            set
            {
                string xpathQuery = string.Format(LogFileNameXPath, CodigoCatastro);
                this.GetNode(xpathQuery).InnerText = value;
                Logger.Path = value;
            }
        }
        /// <summary>
        /// Text is matched exactly and in lower case: "Error", any unknown word or a missing node
        /// all yield Debug.
        /// </summary>
        public Logger.Levels LogLevel
        {
            get
            {
                string xpathQuery = string.Format(LogLevelXPath, CodigoCatastro);
                XmlNode logLevelNode = this.GetNode(xpathQuery);
                if (logLevelNode != null)
                {
                    switch (logLevelNode.InnerText)
                    {
                        case "critical":
                            return Logger.Levels.Critical;
                        case "error":
                            return Logger.Levels.Error;
                        case "warning":
                            return Logger.Levels.Warning;
                        case "info":
                            return Logger.Levels.Info;
                        default:
                            return Logger.Levels.Debug;
                    }
                }
                return Logger.Levels.Debug;
            }
            // Writes the lower-case name that the getter reads back, and changes the global Logger
            // level at once.
            set
            {
                string levelString;
                switch (value)
                {
                    case Logger.Levels.Critical:
                        levelString = "critical";
                        break;
                    case Logger.Levels.Error:
                        levelString = "error";
                        break;
                    case Logger.Levels.Warning:
                        levelString = "warning";
                        break;
                    case Logger.Levels.Info:
                        levelString = "info";
                        break;
                    default:
                        levelString = "debug";
                        break;
                }
                string xpathQuery = string.Format(LogLevelXPath, CodigoCatastro);
                this.GetNode(xpathQuery).InnerText = levelString;
                Logger.Level = value;
            }
        }
        public string ConnectionProxy
        {
            get
            {
                string xpathQuery = string.Format(ConnectionProxyXPath, CodigoCatastro);
                XmlNode connectionProxyNode = this.GetNode(xpathQuery);
                return connectionProxyNode?.InnerText;
            }
            set
            {
                string xpathQuery = string.Format(ConnectionProxyXPath, CodigoCatastro);
                this.GetNode(xpathQuery).InnerText = value;
            }
        }
        public string ConnectionProxyUser
        {
            get
            {
                string xpathQuery = string.Format(ConnectionProxyUserXPath, CodigoCatastro);
                XmlNode connectionProxyUserNode = this.GetNode(xpathQuery);
                return connectionProxyUserNode?.InnerText;
            }
            set
            {
                string xpathQuery = string.Format(ConnectionProxyUserXPath, CodigoCatastro);
                this.GetNode(xpathQuery).InnerText = value;
            }
        }
        public string ConnectionProxyPass
        {
            get
            {
                string xpathQuery = string.Format(ConnectionProxyPassXPath, CodigoCatastro);
                XmlNode connectionProxyPassNode = this.GetNode(xpathQuery);
                return connectionProxyPassNode?.InnerText;
            }
            set
            {
                string xpathQuery = string.Format(ConnectionProxyPassXPath, CodigoCatastro);
                this.GetNode(xpathQuery).InnerText = value;
            }
        }

        /// <summary>
        /// Kept as raw text; nothing here parses it or checks its range.
        /// </summary>
        public string ConnectionTimeout
        {
            get
            {
                string xpathQuery = string.Format(ConnectionTimeoutXPath, CodigoCatastro);
                XmlNode connectionTimeoutNode = this.GetNode(xpathQuery);
                return connectionTimeoutNode?.InnerText;
            }
            set
            {
                string xpathQuery = string.Format(ConnectionTimeoutXPath, CodigoCatastro);
                this.GetNode(xpathQuery).InnerText = value;
            }
        }

        /// <summary>
        /// The constructor throws if this node is missing for the current code.
        /// </summary>
        public string PlatonIp
        {
            get
            {
                string xpathQuery = string.Format(IpPlatonXPath, CodigoCatastro);
                XmlNode platonIpNode = this.GetNode(xpathQuery);
                return platonIpNode?.InnerText;
            }
            set
            {
                string xpathQuery = string.Format(IpPlatonXPath, CodigoCatastro);
                this.GetNode(xpathQuery).InnerText = value;
            }
        }

        /// <summary>
        /// Registry state is loaded first because the day stamp and update URL it provides decide
        /// whether a remote refresh happens.
        /// </summary>
        public Settings(string codigoCatastro)
        {
            this.UpdateTimeStamp = string.Empty;
            this.UrlConfig = string.Empty;
            this.CodigoCatastro = codigoCatastro;
            this.LoadSettings();
            // Builds year, month and day with month and day left-padded to two digits, so month 3
            // and day 5 give "03" and "05" after the year.
            string timeStamp = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0');
            // Any difference, not only an older stamp, triggers a refresh; a missing stamp (null
            // or empty) also does.
            if (string.IsNullOrEmpty(this.UpdateTimeStamp) || this.UpdateTimeStamp.CompareTo(timeStamp) != 0)
            {
                this.UpdateTimeStamp = timeStamp;
                // A null reader means the download failed; the registry is then left untouched, so
                // the next construction retries the same day.
                StreamReader remoteReleaseReader = this.GetRemoteRelease();
                if (remoteReleaseReader != null)
                {
                    try
                    {
                        // On success the downloaded document replaces the registry copy for the
                        // rest of this object's life.
                        this.Load(remoteReleaseReader);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError("Error Retrieving RemoteRelease " + ex.Message);
                        // LoadSettings also reset UpdateTimeStamp to the stored old stamp, so
                        // today's stamp is put back to keep the attempt recorded.
                        this.LoadSettings();
                        this.UpdateTimeStamp = timeStamp;
                    }
                    finally
                    {
                        // Closing the reader releases the remote response.
                        remoteReleaseReader.Dispose();
                        // Persists whichever document ended up loaded, with today's stamp, so even
                        // a failed parse of the download counts as this day's refresh.
                        this.UpdateRegistrySettings();
                    }
                }
            }
            // Only the presence of these two nodes is checked, not their contents.
            if (LastQueryTimeStamp == null || PlatonIp == null)
            {
                throw new PasarelaWebLocalSettingsNotFoundException(" Registry settings for this call does not exists or cannot be retrieved.");
            }
        }
        /// <summary>
        /// Stores the given text as a plain string value, replacing the stored settings XML.
        /// </summary>
        static void SetInternalSettings(string settingsString)
        {
            Registry.SetValue(Settings.SignoGateRegistryKey, Settings.SignoGateSettingsRegistryValueName, settingsString, RegistryValueKind.String);
        }

        /// <summary>
        /// Any registry failure is wrapped, including those raised from the constructor's finally
        /// block.
        /// </summary>
        private void UpdateRegistrySettings()
        {
            try
            {
                Registry.SetValue(Settings.SignoGateRegistryKey, Settings.SignoGateSettingsRegistryValueName, this.InnerXml);
                Registry.SetValue(Settings.SignoGateRegistryKey, Settings.SignoGateSettingsTimeStampName, this.UpdateTimeStamp);
                string xpathQuery = string.Format(Settings.SettingsSourceUpdateServiceUrlXPath, CodigoCatastro);
                try
                {
                    // If the source URL cannot be read from the document, the catch writes back
                    // the current UrlConfig, so the stored update URL is kept.
                    string urlConfig = this.GetNode(xpathQuery).InnerText;
                    Registry.SetValue(Settings.SignoGateRegistryKey, Settings.SignoGateSettingsUrlUpdateName, urlConfig);
                }
                catch
                {
                    Registry.SetValue(Settings.SignoGateRegistryKey, Settings.SignoGateSettingsUrlUpdateName, this.UrlConfig);
                }
            }
            catch (Exception ex)
            {
                throw new PasarelaSignoUpdatingRegistryException(ex.Message);
            }
        }

        /// <summary>
        /// Registry.GetValue yields null when the key is absent and the default when the value is,
        /// so both cases leave the document as it was.
        /// </summary>
        private void UseRegistrySettings()
        {
            try
            {
                string registrySettings = (string)Registry.GetValue(Settings.SignoGateRegistryKey, Settings.SignoGateSettingsRegistryValueName, string.Empty);
                if (!string.IsNullOrEmpty(registrySettings))
                {
                    using (StringReader reader = new StringReader(registrySettings))
                    {
                        // Parsing errors are rethrown as the unrecognizable-settings exception
                        // with the original message.
                        this.Load(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new PasarelaSignoUnrecognizableLocalSettingsException(ex.Message);
            }
        }

        /// <summary>
        /// The XML is loaded before the two scalars; their casts are not wrapped, so a non-string
        /// registry value fails here.
        /// </summary>
        private void LoadSettings()
        {
            this.UseRegistrySettings();
            this.UpdateTimeStamp = (string)Registry.GetValue(Settings.SignoGateRegistryKey, Settings.SignoGateSettingsTimeStampName, string.Empty);
            this.UrlConfig = (string)Registry.GetValue(Settings.SignoGateRegistryKey, Settings.SignoGateSettingsUrlUpdateName, string.Empty);
        }

        /// <summary>
        /// Releases compare as culture-aware strings, not numbers: "10" sorts before "9". A null
        /// current Release makes CompareTo return a positive value, so the embedded settings win.
        /// </summary>
        private void UseLocalSettings()
        {
            try
            {
                if (this.GetInternalRelease().CompareTo(this.Release) > 0)
                {
                    this.UseInternalSettings();
                    Registry.SetValue(Settings.SignoGateRegistryKey, Settings.SignoGateSettingsRegistryValueName, this.InnerXml);
                }
            }
            catch (Exception ex)
            {
                throw new PasarelaSignoUnrecognizableLocalSettingsException(ex.Message);
            }
        }
        /// <summary>
        /// Replaces the loaded document with the embedded resource and writes that text to the
        /// registry, overwriting any stored settings.
        /// </summary>
        private void UseInternalSettings()
        {
            try
            {
                Assembly ensamblado = System.Reflection.Assembly.GetExecutingAssembly();
                Stream streamStringXml = ensamblado.GetManifestResourceStream(Settings.SettingsResourceLocation);
                this.Load(streamStringXml);
                using (StringWriter writer = new StringWriter())
                {
                    this.Save(writer);
                    Settings.SetInternalSettings(writer.ToString());
                }
            }
            catch (Exception ex)
            {
                throw new PasarelaWebInternalSettingsException(ex.Message);
            }
        }
        /// <summary>
        /// Returns null instead of throwing on any failure, such as a null UrlConfig, a DNS error
        /// or a rejected certificate. The caller owns the reader, and disposing it releases the
        /// response.
        /// </summary>
        private StreamReader GetRemoteRelease()
        {
            StreamReader sr = null;
            try
            {
                // This callback is process-wide, so it applies to every later HTTPS request in the
                // application, not only this one.
                ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
                string urlConfig = this.UrlConfig;
                Logger.LogWarning("Connecting to Release " + urlConfig);
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(urlConfig);
                Logger.LogWarning("Connected.. Getting Response");
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                sr = new StreamReader(resp.GetResponseStream());
            }
            catch (Exception ex)
            {
                Logger.LogWarning("Remote release could not be retrieved. " + ex.Message);
            }
            return sr;
        }

        /// <summary>
        /// Accepts a certificate only when there are no policy errors. Otherwise it logs the
        /// errors, subject and issuer and returns false, which makes GetResponse throw.
        /// </summary>
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }
            Logger.LogWarning("Error validando el certificado SSL: " + sslPolicyErrors.ToString());
            Logger.LogWarning("Certificado: " + certificate?.Subject);
            Logger.LogWarning("Emisor: " + certificate?.Issuer);
            return false;
        }

        /// <summary>
        /// Reads the embedded release into a separate document, so the loaded settings are not
        /// changed.
        /// </summary>
        private string GetInternalRelease()
        {
            Assembly ensamblado = System.Reflection.Assembly.GetExecutingAssembly();
            Stream streamStringXml = ensamblado.GetManifestResourceStream(Settings.SettingsResourceLocation);
            PwDocument internalSettings = new PwDocument();
            internalSettings.Load(streamStringXml);
            string xpathQuery = string.Format(ReleaseXPath, CodigoCatastro);
            XmlNode releaseNode = internalSettings.GetNode(xpathQuery);
            return releaseNode?.InnerText;
        }
        /// <summary>
        /// Reads the release from the registry copy in a separate document; an empty or missing
        /// value makes LoadXml throw.
        /// </summary>
        private string GetLocalRelease()
        {
            string registrySettings = (string)Registry.GetValue(Settings.SignoGateRegistryKey, Settings.SignoGateSettingsRegistryValueName, string.Empty);
            PwDocument settingsDocument = new PwDocument();
            settingsDocument.LoadXml(registrySettings);
            string xpathQuery = string.Format(ReleaseXPath, CodigoCatastro);
            XmlNode releaseNode = settingsDocument.GetNode(xpathQuery);
            return releaseNode?.InnerText;
        }

        /// <summary>
        /// Falls back to the service entry with id "default"; returns null only when neither the
        /// named service nor the default has a proxy node.
        /// </summary>
        public string GetProxyId(string service)
        {
            string xpathQuery = string.Format(ServiceProxyIdXPath, CodigoCatastro, service);
            XmlNode proxyNode = this.GetNode(xpathQuery);
            if (proxyNode != null)
                return proxyNode.InnerText;
            else
            {
                xpathQuery = string.Format(ServiceProxyIdXPath, CodigoCatastro, "default");
                proxyNode = this.GetNode(xpathQuery);
                return proxyNode?.InnerText;
            }
        }
        /// <summary>
        /// Returns null when the proxy or the named parameter is missing for the current code.
        /// </summary>
        public string GetProxyParameter(string proxyName, string proxyParameter)
        {
            string xpathQuery = string.Format(ProxyXPath, CodigoCatastro, proxyName, proxyParameter);
            var node = this.GetNode(xpathQuery);
            return node != null ? node.InnerText : null;
        }
    }
}
