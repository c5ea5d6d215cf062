/*
 * A COM-visible serviced component that answers a request. It loads the issuer's Settings, picks
 * one of four proxy classes from the proxy id configured for the requested service, and returns
 * that proxy's response. Run(string) builds the request from a string and returns the response XML
 * or its failure reason. The legacy COM path needs Init first, because Init creates
 * InternalRequest. The Set methods then fill that request, DoService runs it and keeps the
 * response data, and GetXmlResponse returns that data. Settings, the INI path, the internal
 * request and the last XML are instance fields shared between these calls.
 */
using System;
using System.EnterpriseServices;
using System.Runtime.InteropServices;
using System.IO;
using PasarelaSigno.Log;
using PasarelaSigno.Documents;
using PasarelaSigno.Proxies;

namespace PasarelaSigno
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[Guid("5D9B0820-7F11-4411-96BE-B08A126C9FBB"),
	ClassInterface(ClassInterfaceType.AutoDispatch),
	EventTrackingEnabled(true)]
	public class Service : ServicedComponent, IPasarelaSigno
	{
		#region Constants
		/// <summary>
		/// These ids are compared with the text that Settings.GetProxyId returns, to choose the
		/// proxy class in GetResponse.
		/// </summary>
		private const string IndicesLocalApplicationProxyId = "IndicesLocalApplication";
		private const string IndicesLocalServiceProxyId = "IndicesLocalService";
		private const string IndicesRemoteServiceProxyId = "IndicesRemoteService";
		private const string AcafeRemoteServiceProxyId = "AcafeRemoteService";	
		//PasarelaWeb settings
		private const string PasarelaWebLayerOk = "0";
		/// <summary>
		/// Status strings returned to COM callers by Init, DoService and SetXmlFile. "-2", declared
		/// last, is what DoService returns when Settings finds no registry data.
		/// </summary>
		private const string PasarelaWebLayerInitFileNotFound = "-1";
		private const string PasarelaWebLayerInputDocumentNotLoaded = "-3";
		private const string PasarelaWebLayerIncompleteInputData = "-4";
		private const string PasarelaWebLayerNoInputSource = "-5";
		private const string PasarelaWebLayerUnknownError = "-6";
		private const string PasarelaWebLayerNoRegistryData = "-2";
		#endregion

		#region Instance Fields
		/// <summary>
		/// DoService sets this from the response data. It stays null until a DoService call
		/// succeeds.
		/// </summary>
		private string LegacyXmlString;
		/// <summary>
		/// Only Init sets this, and only when the file exists. While it is non-empty, INI values
		/// override the issuer's log and connection settings.
		/// </summary>
		private string _FicheroINI = String.Empty;
		/// <summary>
		/// GetResponse replaces this with a fresh Settings for the request's issuer on every call.
		/// </summary>
		private Settings Settings;
		/// <summary>
		/// Only Init creates this, so the Set methods and SetXmlString need Init to have run first.
		/// Otherwise they throw NullReferenceException.
		/// </summary>
		private Request InternalRequest;
		#endregion

		/// <summary>
		/// Constructor method.
		/// </summary>
		public Service()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// Method to initialize the object.
		/// </summary>
		private void Initialize()
		{
		}

		#region Log

		#region PROPERTIES.
		/// <summary>
		/// When an INI file is set, its values are written into Settings, and the logger is then
		/// configured from Settings.
		/// </summary>
		private void SetLogSettings(string LogFileName, Logger.Levels LogLevel)
		{
			try
			{
				// INI values are written through the Settings setters. These throw when the
				// issuer's config has no log nodes, and the catch below logs the error and
				// rethrows it.
				if (!string.IsNullOrEmpty(_FicheroINI))
				{
					Settings.LogFileName = NativeMethods.GetIniValue(_FicheroINI, "Parameters", "FICHERO_LOG");
					// NIVEL_LOG "0" gives Error and "1" gives Info. Any other value, or none,
					// gives Debug.
					switch (NativeMethods.GetIniValue(_FicheroINI, "Parameters", "NIVEL_LOG"))
					{
						case ("0"):
							Settings.LogLevel = Logger.Levels.Error;
							break;
						case ("1"):
							Settings.LogLevel = Logger.Levels.Info;
							break;
						default:
							Settings.LogLevel = Logger.Levels.Debug;
							break;
					}
				}

				// The value is null when the issuer config has no log filename node, and the
				// logger then keeps its previous path.
				if (Settings.LogFileName != null)
				{
					Logger.Path = Settings.LogFileName;
				}
				Logger.Level = Settings.LogLevel;
				Logger.LogInfo("PasarelaSigno service is up and running.");
			}
			catch (Exception e)
			{
				// The error is logged at Debug and rethrown, so it leaves GetResponse before that
				// method's try block.
				Logger.LogDebug("SetLogSettings - " + e.Message);
				throw (e);
			}
		}
		#endregion PROPERTIES
		#endregion Log

		#region METHODS


		#region SERVICES
		/// <summary>
		/// Executes the service (internal use only).
		/// </summary>
		/// <param name="request">Signo request.</param>
		/// <returns>PasarelaSigno response data document.</returns>
		private Response Run(Request request)
		{
			return GetResponse(request);
		}
		/// <summary>
		/// Executes the service.
		/// </summary>
		/// <param name="source">Signo request string.</param>
		/// <returns>Request response in XML.</returns>
		public string Run(string source)
		{
			// GetResponse runs outside the try, so exceptions from building Settings reach the COM
			// caller. Only failures while saving the response become the returned text.
			Response response = GetResponse(new Request(source));
			StringWriter writer = new StringWriter();
			string retVal = string.Empty;
			try
			{
				// A failed outcome returns the bare failure reason instead of XML.
				if (response.Outcome != "Ok")
					retVal = response.FailureReason;
				else
				{
					response.Save(writer);
					string FinalXML = writer.ToString();
					retVal = FinalXML;
				}
			}
			catch (Exception ex)
			{
				Logger.LogDebug("Run - " + ex.Message);
				retVal = ex.Message;
			}
			finally
			{
				writer.Dispose();
			}
			return retVal;
		}
		/// <summary>
		/// Executes the service (internal use only).
		/// </summary>
		/// <param name="request">Signo request.</param>
		/// <returns>Response data document.</returns>
		private Response GetResponse(Request request)
		{
			// A request with no issuer gets this fresh response back, with no settings loaded and
			// no proxy called.
			Response response = new Response();

			//If the Issuer is not known yet, return the default empty response
			if (string.IsNullOrEmpty(request.Issuer))
				return response;

			// The Settings constructor and SetLogSettings run before the try, so their exceptions
			// propagate out of GetResponse. DoService relies on this to map a missing-settings
			// error to "-2".
			Settings = new Settings(request.Issuer);
			SetLogSettings(Settings.LogFileName, Settings.LogLevel);
			// With no Init call _FicheroINI is empty and the issuer's own values stay; these setters
			// throw if the issuer config lacks the connection nodes.
			if (!string.IsNullOrEmpty(_FicheroINI))
			{
				Settings.ConnectionProxy = NativeMethods.GetIniValue(_FicheroINI, "Parameters", "PROXY_SERVER");
				Settings.ConnectionTimeout = NativeMethods.GetIniValue(_FicheroINI, "Parameters", "CONNECTOR_TIMEOUT");
			}

			try
			{
				// The proxy's own response replaces this object below, so this Id remains only
				// when a step before that assignment throws.
				if (request.HasId)
				{
					response.Id = request.Id;
					Logger.LogDebug("ID=" + response.Id);
				}

				// GetProxyId falls back to the issuer's "default" service entry. With neither
				// entry it returns null, which reaches the default branch and throws the
				// bad-service exception.
				string proxyId = (string)Settings.GetProxyId(request.Service);

				Proxy proxy;
				switch (proxyId)
				{
					case IndicesLocalApplicationProxyId:
						proxy = new IndicesLocalApplicationProxy();
						break;
					case IndicesLocalServiceProxyId:
						proxy = new IndicesLocalServiceProxy();
						break;
					case IndicesRemoteServiceProxyId:
						proxy = new IndicesRemoteServiceProxy();
						break;
					case AcafeRemoteServiceProxyId:
						proxy = new AcafeRemoteServiceProxy();
						break;
					default:
						throw new PasarelaSignoBadServiceException();
				}
				// The proxy receives the settings, the request and its id before GetResponse is
				// called on it.
				proxy.ServiceSettings = Settings;
				proxy.Request = request;
				proxy.Id = proxyId;
				response = proxy.GetResponse();

				// Any outcome the proxy set is overwritten with "Ok".
				response.Outcome = "Ok";
			}
			catch (Exception ex)
			{
				// Every exception here, including an unknown service, becomes a "Failed" response
				// with the exception message as its reason. The full exception text is logged.
				response.Outcome = "Failed";
				response.FailureReason = ex.Message;
				Logger.LogError("GetResponse - " + ex.ToString());
			}

			return response;
		}



		#endregion SERVICES

		#region COM (PasarelaWeb). DEPRECATED.
		/// <summary>
		/// The request is created before the file check, so the Set methods and DoService work even
		/// when the INI file is missing. A repeat call keeps the existing request and its values.
		/// </summary>
		public string Init(string iniFileLocation)
		{
			if (InternalRequest == null)
			{
				InternalRequest = new Request();
			}

			if (!File.Exists(iniFileLocation))
			{
				return PasarelaWebLayerInitFileNotFound;
			}

			_FicheroINI = iniFileLocation;
			return PasarelaWebLayerOk;
		}
		/// <summary>
		/// Failed outcomes are sorted by their message text. The catch blocks only see exceptions
		/// that escape GetResponse, which are those raised before its try block, such as from the
		/// Settings constructor.
		/// </summary>
		public string DoService()
		{
			if (InternalRequest != null)
			{
				try
				{
					Response response = Run(InternalRequest);
					if (response.Outcome != "Ok")
					{
						Logger.LogDebug("Respuesta OutCome " + response.FailureReason);
						// Failure reasons containing "BadService" give "-4", and all others give
						// "-6".
						if (response.FailureReason.Contains("BadService"))
							return PasarelaWebLayerIncompleteInputData;
						else
							return PasarelaWebLayerUnknownError;
					}
					// The response data is kept for a later GetXmlResponse call.
					LegacyXmlString = response.Data;
					Logger.LogDebug("PasarelaWeb response: " + LegacyXmlString);
					return PasarelaWebLayerOk;
				}
				catch (PasarelaSignoBadInputException ex)
				{
					Logger.LogDebug("DoService - " + ex.Message);
					return PasarelaWebLayerIncompleteInputData;
				}
				catch (PasarelaSignoBadRequestSourceException ex)
				{
					Logger.LogDebug("DoService - " + ex.Message);
					return PasarelaWebLayerNoInputSource;
				}
				catch (PasarelaWebLocalSettingsNotFoundException ex)
				{
					Logger.LogDebug("DoService - " + ex.Message);
					return PasarelaWebLayerNoRegistryData;
				}
				catch (Exception ex)
				{
					Logger.LogDebug("DoService - " + ex.Message);
					return PasarelaWebLayerUnknownError;
				}
			}
			else
			{
				// Without an internal request, this throws rather than returning a status code.
				throw new PasarelaSignoBadRequestSourceException("No internal request. Perhaps Init() method has not been called first.");
			}
		}
		public string GetXmlResponse()
		{
			return LegacyXmlString;
		}
		public void SetAplicacion(string application)
		{
			InternalRequest.Application = application;
			Logger.LogDebug("PasarelaWeb layer has set the application: " + application);
		}
		public void SetCodigoNotario(string cuv)
		{
			InternalRequest.Cuv = cuv;
			Logger.LogDebug("PasarelaWeb layer has set the CUV: " + cuv);
		}
		public void SetDocumentos(string[] documentos)
		{
			InternalRequest.Documents = documentos;
		}
		public void SetEmisor(string issuer)
		{
			InternalRequest.Issuer = issuer;
			Logger.LogDebug("PasarelaWeb layer has set the issuer: " + issuer);
		}
		public void SetIdServicio(string id)
		{
			InternalRequest.Service = id;
			Logger.LogDebug("PasarelaWeb layer has set the service id: " + id);
		}
		public void SetProveedor(string provider)
		{
			InternalRequest.Provider = provider;
			Logger.LogDebug("PasarelaWeb layer has set the provider: " + provider);
		}

		public void SetVersionAplicacion(string applicationVersion)
		{
			InternalRequest.ApplicationVersion = applicationVersion;
			Logger.LogDebug("PasarelaWeb layer has set the application version: " + applicationVersion);
		}
		/// <summary>
		/// Any failure gives "-3" and leaves the request data unchanged. That includes an
		/// unreadable path and a missing internal request, since both happen inside the try.
		/// </summary>
		public string SetXmlFile(string path)
		{
			try
			{
				string contents = File.ReadAllText(path);
				InternalRequest.Data = contents;
			}
			catch (Exception ex)
			{
				Logger.LogCritical("SetXmlFile - " + ex.Message);
				return PasarelaWebLayerInputDocumentNotLoaded;
			}

			Logger.LogDebug("PasarelaWeb layer has set the input document from " + path);
			return PasarelaWebLayerOk;
		}
		/// <summary>
		/// No parsing or validation happens here, so this always returns "0" once a request exists.
		/// </summary>
		public string SetXmlString(string contents)
		{
			InternalRequest.Data = contents;
			Logger.LogDebug("PasarelaWeb layer has set the input document.");
			return PasarelaWebLayerOk;
		}
		#endregion COM (PasarelaWeb). DEPRECATED.

		/// <summary>
		/// Loads the service-related data to process
		/// (values included in the XML request data).
		/// </summary>
		private void LoadServiceData()
		{
			// The document is parsed outside the try, so parse errors propagate unchanged.
			// Failures while copying fields are turned into the invalid-data-document exception.
			PasarelaSigno.PasarelaWeb.PasarelaWebDocument InputDocument = new PasarelaSigno.PasarelaWeb.PasarelaWebDocument(InternalRequest.Data);
			try
			{
				// Going through the Set methods logs each copied value at Debug.
				SetCodigoNotario(InputDocument.Cuv);
				SetEmisor(InputDocument.Issuer);
				SetProveedor(InputDocument.Provider);
				SetAplicacion(InputDocument.Application);
				SetVersionAplicacion(InputDocument.ApplicationVersion);
				Logger.LogInfo("Service XML - " + InternalRequest.Data);
			}
			catch (Exception ex)
			{
				Logger.LogCritical("LoadServiceData - " + ex.Message);
				throw new PasarelaSignoInvalidDataDocumentException();
			}
		}

		#endregion METHODS
	}
}
