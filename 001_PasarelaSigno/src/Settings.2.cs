/*
 * Holds one issuer's settings as an XML document, selecting the config element whose id equals
 * CodigoCatastro. The constructor loads the XML, timestamp and update URL from the registry. Once
 * per calendar day it then tries to download a remote release from the stored URL, falls back to
 * the registry copy if parsing fails, and writes the outcome back to the registry. Finally it
 * requires a last-query timestamp and a Platon IP. Each property getter returns null when its node
 * is absent, but its setter writes to the node directly and throws when the node is absent. The
 * embedded-resource helpers compare and load a built-in copy.
 */
using System;
using PasarelaSigno.Documents;
using PasarelaSigno.Log;
using System.Net;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Xml;

namespace PasarelaSigno
{
	internal class Settings : PWDocument
	{
		#region Constants
		/// <summary>
		/// This registry key holds three values: the settings XML, the day stamp of the last update
		/// and the update URL.
		/// </summary>
		private const string SignoGateRegistryKey = @"HKEY_LOCAL_MACHINE\Software\QUAVIFEN\PasarelaSigno";
		private const string SignoGateSettingsRegistryValueName = "Settings";
		private const string SignoGateSettingsTimeStampName = "TimeStamp";
		private const string SignoGateSettingsURLUpdateName = "URLConfig";
		private const string SettingsResourceLocation = "PasarelaSigno.Resources.Settings.xml";
		/// <summary>
		/// The {0} in every path is filled with CodigoCatastro. In the service path {1} is the
		/// service id, and in the proxy path {1} is the proxy id and {2} the parameter name.
		/// </summary>
		private const string ReleaseXPath = "/sg:settings/sg:config[@id='{0}']/sg:meta/sg:release";
		private const string LogFileNameXPath = "/sg:settings/sg:config[@id='{0}']/sg:log/sg:filename";
		private const string LogLevelXPath = "/sg:settings/sg:config[@id='{0}']/sg:log/sg:level";
		private const string AttachmentsPathXPath = "/sg:settings/sg:config[@id='{0}']/sg:attachments/sg:path";
		private const string ConnectionProxyXPath = "/sg:settings/sg:config[@id='{0}']/sg:connection/sg:proxy";
		private const string ConnectionProxyUserXPath = "/sg:settings/sg:config[@id='{0}']/sg:connection/sg:proxyuser";
		private const string ConnectionProxyPassXPath = "/sg:settings/sg:config[@id='{0}']/sg:connection/sg:proxypass";
		private const string ConnectionTimeoutXPath = "/sg:settings/sg:config[@id='{0}']/sg:connection/sg:timeout";
		private const string ServiceProxyIdXPath = "/sg:settings/sg:config[@id='{0}']/sg:services/sg:service[@id='{1}']/sg:proxy";
		private const string SettingsReleaseUpdateServiceUrlXPath = "/sg:settings/sg:config[@id='{0}']/sg:meta/sg:updateservice/sg:release/attribute::url";
		private const string SettingsSourceUpdateServiceUrlXPath = "/sg:settings/sg:config[@id='{0}']/sg:meta/sg:updateservice/sg:source/attribute::url";
		private const string SettingsLastQueryTimeXPath = "/sg:settings/sg:config[@id='{0}']/sg:meta/sg:timestamp";
		private const string IPPlatonXPath = "/sg:settings/sg:config[@id='{0}']/sg:platonconfig/sg:ip";
		private const string ProxyXPath = "/sg:settings/sg:config[@id='{0}']/sg:proxies/sg:proxy[@id='{1}']/sg:parameters/sg:parameter[@name='{2}']";
		#endregion

		#region Instance Fields
		/// <summary>
		/// Holds the registry day stamp, in year-month-day digits, that the constructor compares
		/// with today's.
		/// </summary>
		private string _UpdateTimeStamp = String.Empty;
		private string _UrlConfig = String.Empty;
		private string _CodigoCatastro;
		#endregion

		#region Instance Properties
		public string UpdateTimeStamp
		{
			get { return _UpdateTimeStamp; }
			set { _UpdateTimeStamp = value; }
		}
		public string URLConfig
		{
			get { return _UrlConfig; }
			set { _UrlConfig = value; }
		}
		public string CodigoCatastro
		{
			get { return _CodigoCatastro; }
			set { _CodigoCatastro = value; }
		}
		/// <summary>
		/// All the node-backed properties follow this pattern. The getter returns null for a
		/// missing node, and the setter throws NullReferenceException on it.
		/// </summary>
		public string Release
		{
			get
			{
				string path = String.Format(ReleaseXPath, CodigoCatastro);
				XmlNode node = GetNode(path);

				if (node == null) return null;

				return node.InnerText;
			}
			set
			{
				string path = String.Format(ReleaseXPath, CodigoCatastro);
				XmlNode node = GetNode(path);
				node.InnerText = value;
			}
		}
		public string LastQueryTimeStamp
		{
			get
			{
				string path = String.Format(SettingsLastQueryTimeXPath, CodigoCatastro);
				XmlNode node = GetNode(path);

				if (node == null) return null;

				return node.InnerText;
			}
			set
			{
				string path = String.Format(SettingsLastQueryTimeXPath, CodigoCatastro);
				XmlNode node = GetNode(path);
				node.InnerText = value;
			}
		}
		public string AttachmentsPath
		{
			get
			{
				string path = String.Format(AttachmentsPathXPath, CodigoCatastro);
				XmlNode node = GetNode(path);

				if (node == null) return null;

				return node.InnerText;
			}
			set
			{
				string path = String.Format(AttachmentsPathXPath, CodigoCatastro);
				XmlNode node = GetNode(path);
				node.InnerText = value;
			}
		}
		/// <summary>
		/// Besides storing the name, the setter points the logger at the new path immediately.
		/// </summary>
		public string LogFileName
		{
			get
			{
				string path = String.Format(LogFileNameXPath, CodigoCatastro);
				XmlNode node = GetNode(path);

				if (node == null) return null;

				return node.InnerText;
			}
			set
			{
				string path = String.Format(LogFileNameXPath, CodigoCatastro);
				XmlNode node = GetNode(path);
				node.InnerText = value;
				Logger.Path = value;
			}
		}
		/// <summary>
		/// "critical", "error", "warning" and "info" map to their levels. Any other text, such as
		/// "warn", or a missing node gives Debug. The setter writes the reverse text, and also sets
		/// the logger's level.
		/// </summary>
		public Logger.Levels LogLevel
		{
			get
			{
				string path = String.Format(LogLevelXPath, CodigoCatastro);
				XmlNode node = GetNode(path);
				if (node != null)
				{
					switch (node.InnerText)
					{
						case ("critical"):
							return Logger.Levels.Critical;
						case ("error"):
							return Logger.Levels.Error;
						case ("warning"):
							return Logger.Levels.Warning;
						case ("info"):
							return Logger.Levels.Info;
						default:
							return Logger.Levels.Debug;
					}
				}
				return Logger.Levels.Debug;
			}
			set
			{
				string data;
				switch (value)
				{
					case Logger.Levels.Critical:
						data = "critical";
						break;
					case Logger.Levels.Error:
						data = "error";
						break;
					case Logger.Levels.Warning:
						data = "warning";
						break;
					case Logger.Levels.Info:
						data = "info";
						break;
					default:
						data = "debug";
						break;
				}

				string path = String.Format(LogLevelXPath, CodigoCatastro);
				XmlNode node = GetNode(path);
				node.InnerText = data;
				Logger.Level = value;
			}
		}
		/// <summary>
		/// Service overwrites this node from the INI PROXY_SERVER value when an INI file was given.
		/// </summary>
		public string ConnectionProxy
		{
			get
			{
				string path = String.Format(ConnectionProxyXPath, CodigoCatastro);
				XmlNode node = GetNode(path);

				if (node == null) return null;

				return node.InnerText;
			}
			set
			{
				string path = String.Format(ConnectionProxyXPath, CodigoCatastro);
				XmlNode node = GetNode(path);
				node.InnerText = value;
			}
		}
		public string ConnectionProxyUser
		{
			get
			{
				string path = String.Format(ConnectionProxyUserXPath, CodigoCatastro);
				XmlNode node = GetNode(path);

				if (node == null) return null;

				return node.InnerText;
			}
			set
			{
				string path = String.Format(ConnectionProxyUserXPath, CodigoCatastro);
				XmlNode node = GetNode(path);
				node.InnerText = value;
			}
		}
		public string ConnectionProxyPass
		{
			get
			{
				string path = String.Format(ConnectionProxyPassXPath, CodigoCatastro);
				XmlNode node = GetNode(path);

				if (node == null) return null;

				return node.InnerText;
			}
			set
			{
				string path = String.Format(ConnectionProxyPassXPath, CodigoCatastro);
				XmlNode node = GetNode(path);
				node.InnerText = value;
			}
		}
		public string ConnectionTimeout
		{
			get
			{
				string path = String.Format(ConnectionTimeoutXPath, CodigoCatastro);
				XmlNode node = GetNode(path);

				if (node == null) return null;

				return node.InnerText;
			}
			set
			{
				string path = String.Format(ConnectionTimeoutXPath, CodigoCatastro);
				XmlNode node = GetNode(path);
				node.InnerText = value;
			}
		}
		/// <summary>
		/// The constructor requires this node, throwing the not-found exception when it is absent.
		/// </summary>
		public string PlatonIP
		{
			get
			{
				string path = String.Format(IPPlatonXPath, CodigoCatastro);
				XmlNode node = GetNode(path);

				if (node == null) return null;

				return node.InnerText;
			}
			set
			{
				string path = String.Format(IPPlatonXPath, CodigoCatastro);
				XmlNode node = GetNode(path);
				node.InnerText = value;
			}
		}
		#endregion

		/// <summary>
		/// Constructor method.
		/// </summary>
		/// <exception cref="PasarelaWebLocalSettingsNotFoundException">Thrown when no settings for this issuer can be retrieved.</exception>
		public Settings(string CodigoCatastro)
		{
			//FIRST SETTINGS LEVEL: LOCAL SETTINGS

			_CodigoCatastro = CodigoCatastro;

			// This loads the registry XML, if any, and also the stored day stamp and update URL.
			LoadSettings();

			//Build a local daily timestamp for the controllable update:
			//only the first update of each day tries the remote URL
			DateTime todayDate = DateTime.Now;
			// The stamp is the four-digit year followed by the zero-padded month and day, so month
			// 7 and day 9 give "07" and "09".
			string localUpdateTimeStamp = todayDate.Year + DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Day.ToString().PadLeft(2, '0');

			// The comparison is for exact equality, so any stored stamp other than today's starts
			// the remote step.
			if (String.IsNullOrEmpty(UpdateTimeStamp) || UpdateTimeStamp.CompareTo(localUpdateTimeStamp) != 0)
			{
				// The stamp is only saved to the registry when a reader came back. If the download
				// fails, the next construction reads the old stamp and tries again.
				UpdateTimeStamp = localUpdateTimeStamp;
				//SECOND SETTINGS LEVEL: REMOTE SETTINGS

				StreamReader reader = GetRemoteRelease();
				if (reader != null)
				{
					try
					{
						// If parsing the download throws, the registry copy is reloaded.
						// LoadSettings also restores the old stamp, so the stamp is set to today
						// again.
						Load(reader);
					}
					catch (Exception ex)
					{
						Logger.LogError("Error Retrieving RemoteRelease " + ex.Message);
						//Fall back to the local settings

						LoadSettings();

						UpdateTimeStamp = localUpdateTimeStamp;

					}
					finally
					{
						// Closing the reader releases the remote response.
						reader.Close();

						// The registry is written after a successful download and also after the
						// fallback, so either way no further attempt happens that day. A write
						// failure leaves the constructor as the registry-update exception.
						UpdateRegistrySettings();
					}
				}
			}


			//THIRD SETTINGS LEVEL: uses the settings loaded so far (Last Call Timestamp + platon IP)
			//Throws PasarelaWebLocalSettingsNotFoundException if no LAST CALL timestamp has been found in the registry.
			if (LastQueryTimeStamp == null || PlatonIP == null)
			{
				// The check applies to whatever document ended up loaded. An empty registry value
				// with no download leaves both nodes null.
				throw new PasarelaWebLocalSettingsNotFoundException(" Registry settings for this call does not exists or cannot be retrieved.");
			}
		}

		/// <summary>
		/// Escribe la nueva configuracion interna en el registro de Windows.
		/// </summary>
		/// <param name="settingsString">Configuracion interna de la pasarela en una cadena de caracteres.</param>
		private static void SetInternalSettings(string settingsString)
		{
			// Writes the text as a REG_SZ value, replacing any stored settings XML.
			Registry.SetValue(SignoGateRegistryKey, SignoGateSettingsRegistryValueName, settingsString, RegistryValueKind.String);
		}

		/// <summary>
		/// Escribe la nueva configuracion en el registro de Windows.
		/// </summary>
		private void UpdateRegistrySettings()
		{
			try
			{
				// The whole current document and the stamp are stored first. The URL comes next
				// from the issuer's source update-service attribute.
				Registry.SetValue(SignoGateRegistryKey, SignoGateSettingsRegistryValueName, InnerXml);
				Registry.SetValue(SignoGateRegistryKey, SignoGateSettingsTimeStampName, UpdateTimeStamp);
				string path = String.Format(SettingsSourceUpdateServiceUrlXPath, CodigoCatastro);
				try
				{
				XmlNode node = GetNode(path);
				string urlconfigsettings = node.InnerText;
				Registry.SetValue(SignoGateRegistryKey, SignoGateSettingsURLUpdateName, urlconfigsettings);
				}
				catch (Exception)
				{
					// When that attribute node is missing, reading its text throws, and the URL
					// read earlier from the registry is written back unchanged.
					Registry.SetValue(SignoGateRegistryKey, SignoGateSettingsURLUpdateName, URLConfig);
				}
			}
			catch (Exception ex)
			{
				throw new PasarelaSignoUpdatingRegistryException(ex.Message);
			}
		}

		/// <summary>
		/// Lee el registro de Windows para conseguir la configuracion de la pasarela.
		/// </summary>
		private void UseRegistrySettings()
		{
			try
			{
				// Registry.GetValue returns the empty default when the value is absent, but null
				// when the key itself is absent. Null makes the StringReader constructor throw,
				// which surfaces as the unrecognizable-settings exception.
				string settingsText = (string)Registry.GetValue(SignoGateRegistryKey, SignoGateSettingsRegistryValueName, string.Empty);

				StringReader sr = new StringReader(settingsText);
				// An empty value loads nothing, so the getters later return null unless a download
				// succeeds.
				if (!string.IsNullOrEmpty(settingsText))
				{
					try
					{
						Load(sr);
					}
					finally
					{
						sr.Close();
					}
				}
			}
			catch (Exception ex)
			{
				throw new PasarelaSignoUnrecognizableLocalSettingsException(ex.Message);
			}
		}

		private void LoadSettings()
		{

			//Load registry settings

			UseRegistrySettings();
			// Both values default to empty when absent from the registry.
			UpdateTimeStamp = (string)Registry.GetValue(SignoGateRegistryKey, SignoGateSettingsTimeStampName, string.Empty);
			URLConfig = (string)Registry.GetValue(SignoGateRegistryKey, SignoGateSettingsURLUpdateName, string.Empty);
		}

		/// <summary>
		/// Compara las versiones de la configuracion interna y local (registro).
		/// Si la interna es mayor, entonces utiliza la configuracion interna para
		/// evitar el gasto de tiempo de la configuracion remota.
		/// </summary>
		private void UseLocalSettings()
		{
			try
			{
				// This is a string comparison, so for example "9" ranks above "10". A registry
				// copy with no release node compares as null, which every string exceeds. A
				// missing embedded release makes CompareTo throw.
				if (GetInternalRelease().CompareTo(Release) > 0)
				{
					UseInternalSettings();
					// Stores the embedded settings that UseInternalSettings just loaded.
					Registry.SetValue(SignoGateRegistryKey, SignoGateSettingsRegistryValueName, InnerXml);
				}
			}
			catch (Exception ex)
			{
				throw new PasarelaSignoUnrecognizableLocalSettingsException(ex.Message);
			}
		}

		/// <summary>
		/// Carga la configuracion incluida como recurso embebido en el codigo
		/// ensamblado de la pasarela.
		/// </summary>
		private void UseInternalSettings()
		{
			try
			{
				Assembly thisAssembly = Assembly.GetExecutingAssembly();
				// The embedded copy replaces the loaded settings and is saved back to the registry
				// as text, so later constructions read it from there.
				Stream s = thisAssembly.GetManifestResourceStream(SettingsResourceLocation);
				Load(s);
				StringWriter ms = new StringWriter();
				try
				{
					Save(ms);
					SetInternalSettings(ms.ToString());
				}
				finally
				{
					ms.Dispose();
				}
			}
			catch (Exception ex)
			{
				throw new PasarelaWebInternalSettingsException(ex.Message);
			}
		}
		/// <summary>
		/// Lee del servidor la nueva configuracion de la pasarela.
		/// </summary>
		private StreamReader GetRemoteRelease()
		{
			StreamReader sr = null;
			try
			{
				// The callback is set on ServicePointManager, so it applies to every HTTPS request
				// in the process, not only this one.
				ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
				string url = URLConfig;
				Logger.LogWarning("Connecting to Release " + url);

				// An empty or malformed stored URL makes Create throw. The catch then returns a
				// null reader, and the constructor skips the remote step.
				HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);

				Logger.LogWarning("Connected.. Getting Response");

				// GetResponse throws WebException for error HTTP statuses, so a reader is returned
				// only for a successful response.
				HttpWebResponse res = (HttpWebResponse)req.GetResponse();

				sr = new StreamReader(res.GetResponseStream());
			}
			catch (Exception ex)
			{
				Logger.LogWarning("Remote release could not be retrieved. " + ex.Message);

			}
			return sr;
		}
		/// <summary>
		/// A certificate is accepted only when there are no policy errors. Otherwise its subject
		/// and issuer are logged and the connection is refused.
		/// </summary>
		private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			if (sslPolicyErrors != SslPolicyErrors.None)
			{
				Logger.LogWarning("Error validando el certificado SSL: " + sslPolicyErrors);
				Logger.LogWarning("Certificado: " + certificate.Subject);
				Logger.LogWarning("Emisor: " + certificate.Issuer);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Retorna el numero de revision de la configuracion interna.
		/// </summary>
		/// <returns></returns>
		private string GetInternalRelease()
		{
			Assembly thisAssembly = Assembly.GetExecutingAssembly();
			Stream s = thisAssembly.GetManifestResourceStream(SettingsResourceLocation);
			// The embedded resource is parsed into a separate document, so this one keeps its
			// settings. The result is null when that copy has no release for this issuer.
			PWDocument doc = new PWDocument();
			doc.Load(s);
			string path = String.Format(ReleaseXPath, CodigoCatastro);
			XmlNode node = doc.GetNode(path);

			if (node == null) return null;

			return node.InnerText;
		}

		/// <summary>
		/// Retorna el numero de revision de la configuracion local (registro).
		/// </summary>
		/// <returns></returns>
		private string GetLocalRelease()
		{
			string settingsText = (string)Registry.GetValue(SignoGateRegistryKey, SignoGateSettingsRegistryValueName, string.Empty);

			// The registry text is parsed into a separate document, leaving this one untouched.
			PWDocument doc = new PWDocument();
			doc.LoadXml(settingsText);
			string path = String.Format(ReleaseXPath, CodigoCatastro);
			XmlNode node = doc.GetNode(path);

			if (node == null) return null;

			return node.InnerText;
		}

		public string GetProxyId(string service)
		{

			// For example, service "sig" looks up the config's services/service[@id='sig']/proxy
			// node first. Without that node, the entry with id "default" is used.
			string path = String.Format(ServiceProxyIdXPath, CodigoCatastro, service);
			XmlNode node = GetNode(path);

			if (node != null)
			{
				return node.InnerText;
			}
			else
			{
				path = String.Format(ServiceProxyIdXPath, CodigoCatastro, "default");
				node = GetNode(path);
			}

			if (node != null)
			{
				return node.InnerText;
			}
			return null;
		}
		/// <summary>
		/// Returns the named parameter of the named proxy, or null if it is absent.
		/// </summary>
		public string GetProxyParameter(string ProxyName, string ProxyParameter)
		{

			// This reads the parameter element with the given name under the proxy element with
			// the given id, inside this issuer's config.
			string path = String.Format(ProxyXPath, CodigoCatastro, ProxyName, ProxyParameter);
			XmlNode node = GetNode(path);
			if (node != null)
			{
				return node.InnerText;
			}
			return null;
		}
	}
}
