using PasarelaSigno.Documents;
using PasarelaSigno.Log;
using PasarelaSigno.PasarelaWeb;
using System.EnterpriseServices;
using System.EnterpriseServices.CompensatingResourceManager;
using System.IO;
using System.Linq;
using PasarelaSigno.Properties;
using PasarelaSigno.Proxies;
using System;

using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace PasarelaSigno
{
    /// <summary>
    /// A fixed CLSID keeps registered COM clients bound to this class across rebuilds. AutoDispatch
    /// exposes the members to late-bound callers.
    /// </summary>
    [Guid("5D9B0820-7F11-4411-96BE-B08A126C9FBB")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [EventTrackingEnabled(true)]
    public class Service : ServicedComponent, IPasarelaSigno
    {
        /// <summary>
        /// Proxy ids returned by Settings.GetProxyId. Each one selects a single proxy class in
        /// GetResponse.
        /// </summary>
        private const string IndicesLocalApplicationProxyId = "IndicesLocalApplication";
        private const string IndicesLocalServiceProxyId = "IndicesLocalService";
        private const string IndicesRemoteServiceProxyId = "IndicesRemoteService";
        private const string AcafeRemoteServiceProxyId = "AcafeRemoteService";

        /*
            
PasarelaWebLayerOk: 
			
            Returned when the request's process is successful. The response must be asked via 'GetXmlResponse' 
			to see if there's any error related to the service operation
.
		    -3 LibPasarelaWeb::PasarelaWebLayerInputDocumentNotLoaded : 
 	        
               Returned when the setter methods for SetXmlFile or XmlString are not called or failed to set up the 
			   input document. That means that no input is provided and as a consequence there is no request to process;

		    -4 LibPasarelaWeb::PasarelaWebLayerIncompleteInputData :
	
               Returned when the input document has not the correct format to be processed. This is related, so far, 
			   with class A or class B input which means some elements or values of those elements are mandatory to 
			   perform the service request. If not provided, this error is returned.

	        -5 LibPasarelaWeb::PasarelaWebLayerNoInputSource : 
	
	           Returned when the request process is doing without any input document. To set the input document one 
			   of the two methods must be called: 1- SetXmlFile( pathToFile ) or 2- SetXmlString( contents )

		    -6 LibPasarelaWeb::PasarelaWebLayerUnknownError : 
 	
               Under revision;
 
		    -1 LibPasarelaWeb::PasarelaWebLayerInitFileNotFound :  Obsolete;
 
         */

        private const string PasarelaWebLayerOk = "0";
        /// <summary>
        /// Codes are returned to legacy callers as strings. The methods in Service return only "0",
        /// "-2", "-3", "-4", "-5" and "-6".
        /// </summary>
        private const string PasarelaWebLayerInitFileNotFound = "-1";
        private const string PasarelaWebLayerInputDocumentNotLoaded = "-3";
        private const string PasarelaWebLayerIncompleteInputData = "-4";
        private const string PasarelaWebLayerNoInputSource = "-5";
        private const string PasarelaWebLayerUnknownError = "-6";
        private const string PasarelaWebLayerNoRegistryData = "-2";

        /// <summary>
        /// Data from the last successful DoService, read back through GetXmlResponse.
        /// </summary>
        private string legacyXmlString;
        /// <summary>
        /// Replaced on every GetResponse that has a non-empty issuer. SetLogSettings writes into
        /// it, so it must be assigned first.
        /// </summary>
        private Settings settings;

        //The old framework strangely allows to call methods without parameters to the class directly 
        //Therefore an internal property is needed to support this invocation method
        private Request internalRequest;

        public Service()
        {
            // These ServicePointManager settings are process-wide. Every new instance resets the
            // validation callback and restricts outgoing connections to TLS 1.2 for all code in
            // the process.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(PasarelaSigno.CertificatePolicy.ValidateSSLCertificate);
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            // Collects the values from the Set* calls until DoService. It is never cleared, so an
            // instance keeps them across calls.
            internalRequest = new Request();
        }

        /// <summary>
        /// An empty log file name falls back to SignoGate.log. Level "0" is Error, "1" is Info, and
        /// anything else, null included, is Debug.
        /// </summary>
        private void SetLogSettings(Request request)
        {
            try
            {
                if (!string.IsNullOrEmpty(request.LogFile))
                {
                    settings.LogFileName = request.LogFile;
                }
                else
                {
                    settings.LogFileName = "SignoGate.log";
                }

                switch (request.LogLevel)
                {
                    case "0":
                        settings.LogLevel = Logger.Levels.Error;
                        break;
                    case "1":
                        settings.LogLevel = Logger.Levels.Info;
                        break;
                    default:
                        settings.LogLevel = Logger.Levels.Debug;
                        break;
                }

                Logger.LogInfo("PasarelaSigno service is up and running.");
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown. This runs before GetResponse's try, so it
                // leaves GetResponse.
                Logger.LogDebug("SetLogSettings - " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Method to process the request and return a response object.
        /// </summary>
        /// <param name="request">Object containing all the request details and/or values</param>
        /// <returns>Object containing the response details and/or values</returns>
        private Response Run(Request request)
        {
            return GetResponse(request);
        }

        /// <summary>
        /// Method to process  the request and return its complete response.
        /// </summary>
        /// <param name="source">Request containing the data to be processed.</param>
        /// <returns>Return all the complete info like: cuv, xml, etc.</returns>
        /// <remarks>When the source is not Base64 string, as default is returning this type of information</remarks>
        /// <returns></returns>
        public string Run(string source)
        {
            // On a non-"Ok" outcome only the failure text is returned, otherwise the serialized
            // response. Callers can tell the two apart only by content.
            Response response = GetResponse(new Request(source));

            using (var stringWriter = new StringWriter())
            {
                try
                {
                    if (response.Outcome != Response.OutcomeOk)
                    {
                        return response.FailureReason;
                    }
                    else
                    {
                        response.Save(stringWriter);
                        return stringWriter.ToString();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogDebug("Run - " + ex.Message);
                    return ex.Message;
                }
            }
        }

        /// <summary>
        /// Sets Pasarela Web class access method to be the same used in PasarelaWeb DLL
        /// </summary>
        [Obsolete("INI file is not necessary, so it's not necessary to call this method")]
        public string Init(string iniFileLocation)
        {
            // Kept for old callers. The path is ignored and "0" is always returned.
            return PasarelaWebLayerOk;
        }

        /// <summary>
        /// Does a request main job and returns a Pasarela Web response
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private Response GetResponse(Request request)
        {
            Response response = new Response();

            // With no issuer this returns before settings, logging or any proxy are touched.
            // Outcome and FailureReason are not set here.
            if (string.IsNullOrEmpty(request.Issuer))
            {
                return response;
            }

            // This is built outside the try. An exception from Settings or SetLogSettings
            // therefore propagates to the caller instead of becoming a Failed response.
            settings = new Settings(request.Issuer);

            SetLogSettings(request);
            settings.ConnectionProxy = request.Issuer;
            settings.ConnectionTimeout = request.ConnectorTimeOut;

            try
            {
                if (request.HasId)
                {
                    response.Id = request.Id;
                    Logger.LogDebug("ID=" + response.Id);
                }

                string proxyId = settings.GetProxyId(request.Service);
                Proxy proxy;
                // An id not listed here throws PasarelaSignoBadServiceException, which the catch
                // below turns into a Failed response.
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

                proxy.ServiceSettings = settings;
                proxy.Request = request;
                proxy.Id = proxyId;

                response = proxy.GetResponse();
                // "Ok" is set only when the proxy returned without throwing.
                response.Outcome = Response.OutcomeOk;
            }
            catch (Exception ex)
            {
                response.Outcome = Response.OutcomeFailed;
                // Only the message is kept. For an exception built without a message, this is the
                // framework default text that names the type.
                response.FailureReason = ex.Message;
                Logger.LogError("GetResponse - " + ex.Message);
            }

            return response;
        }

        /// <summary>
        /// Executes the request. This method returns the error codes just for legacy applications.
        /// </summary>
        /// <returns></returns>
        public string DoService()
        {
            // These catch clauses see only exceptions that escape GetResponse's try, such as those
            // from building Settings. Failures inside the try arrive as a Failed outcome instead.
            try
            {
                Response response = Run(internalRequest);
                if (response.Outcome == Response.OutcomeOk)
                {
                    legacyXmlString = response.Data;
                    Logger.LogDebug("PasarelaWeb response: " + legacyXmlString);
                    return PasarelaWebLayerOk;
                }

                Logger.LogDebug("Respuesta OutCome " + response.FailureReason);

                // An unknown service is detected by message text. The default message "Exception
                // of type 'PasarelaSigno.PasarelaSignoBadServiceException' was thrown." contains
                // "BadService" and maps to "-4". Other failure texts map to "-6".
                if (response.FailureReason.Contains("BadService"))
                {
                    return PasarelaWebLayerIncompleteInputData;
                }

                return PasarelaWebLayerUnknownError;
            }
            catch (PasarelaSignoBadInputException exception)
            {
                Logger.LogDebug("DoService - "+ exception.Message);
                return PasarelaWebLayerIncompleteInputData;
            }
            catch (PasarelaSignoBadRequestSourceException exception)
            {
                Logger.LogDebug("DoService - " + exception.Message);
                return PasarelaWebLayerNoInputSource;
            }
            catch (PasarelaWebLocalSettingsNotFoundException exception)
            {
                Logger.LogDebug("DoService - " + exception.Message);
                return PasarelaWebLayerNoRegistryData;
            }
            catch (Exception exception)
            {
                Logger.LogDebug("DoService - " + exception.Message);
                return PasarelaWebLayerUnknownError;
            }
        }

        /// <summary>
        /// Gets the xml response for  a legacy application request
        /// </summary>
        /// <returns></returns>
        public string GetXmlResponse()
        {
            // Only a successful DoService updates this. After a failure it still holds the earlier
            // response, or null if there has been none.
            return legacyXmlString;
        }

        /// <summary>
        /// Sets the application using this service
        /// </summary>
        /// <param name="application"></param>
        public void SetAplicacion(string application)
        {
            internalRequest.Application = application;
            Logger.LogDebug("PasarelaWeb layer has set the application: " + application);
        }

        /// <summary>
        /// Sets the certification unique code that identifies a document potentially certified by the notary
        /// </summary>
        /// <param name="cuv"></param>
        public void SetCodigoNotario(string cuv)
        {
            internalRequest.Cuv = cuv;
            Logger.LogDebug("PasarelaWeb layer has set the CUV: " + cuv);
        }

        public void SetApiKey(string apikey)
        {
            // The key value itself is kept out of the log.
            internalRequest.ApiKey = apikey;
            Logger.LogDebug("PasarelaWeb layer has set the APIKEY.");
        }

        /// <summary>
        /// Sets the list of documents to be uploaded
        /// </summary>
        /// <param name="documentos"></param>
        public void SetDocumentos(string[] documentos)
        {
            // Unlike the other setters, this one logs nothing.
            internalRequest.Documents = documentos;
        }

        /// <summary>
        /// Sets the time our PasarelaWeb belongs to
        /// </summary>
        /// <param name="issuer"></param>
        public void SetEmisor(string issuer)
        {
            internalRequest.Issuer = issuer;
            Logger.LogDebug("PasarelaWeb layer has set the issuer: " + issuer);
        }

        /// <summary>
        /// Sets the unique id for the service that's going to be used
        /// </summary>
        /// <param name="id"></param>
        public void SetIdServicio(string id)
        {
            internalRequest.Service = id;
            Logger.LogDebug("PasarelaWeb layer has set the service id: " + id);
        }

        /// <summary>
        /// Sets the PasarelaWeb should be connectiing to
        /// </summary>
        /// <param name="provider"></param>
        public void SetProveedor(string provider)
        {
            internalRequest.Provider = provider;
            Logger.LogDebug("PasarelaWeb layer has set the provider: " + provider);
        }

        /// <summary>
        /// Sets the version of the application
        /// </summary>
        /// <param name="applicationVersion"></param>
        public void SetVersionAplicacion(string applicationVersion)
        {
            internalRequest.ApplicationVersion = applicationVersion;
            Logger.LogDebug("PasarelaWeb layer has set the application version: " + applicationVersion);
        }

        /// <summary>
        /// Tries to load the input document from a file given its path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string SetXmlFile(string path)
        {
            try
            {
                // The whole file is read as text. If reading fails, the previous input stays in
                // place and "-3" is returned.
                internalRequest.Data = File.ReadAllText(path);
            }
            catch (Exception exception)
            {
                Logger.LogCritical("SetXmlFile - " + exception.Message);
                return PasarelaWebLayerInputDocumentNotLoaded;
            }

            Logger.LogDebug("PasarelaWeb layer has set the input document from " + path);
            return PasarelaWebLayerOk;
        }

        /// <summary>
        /// Sets the input document from a string
        /// </summary>
        /// <param name="contents"></param>
        /// <returns></returns>
        public string SetXmlString(string contents)
        {
            // The contents are not parsed or checked. "0" is returned even for null or empty
            // input.
            internalRequest.Data = contents;

            Logger.LogDebug("PasarelaWeb layer has set the input document.");
            return PasarelaWebLayerOk;
        }

        /// <summary>
        /// Sets the name of the file for log purposes
        /// </summary>
        /// <param name="logFile"></param>
        public void SetLogFile(string logFile)
        {
            // Takes effect on the next GetResponse, through SetLogSettings.
            internalRequest.LogFile = logFile;
            Logger.LogDebug("PasarelaWeb layer has set the log file: " + logFile);
        }

        /// <summary>
        /// Sets the level of detail for the log
        /// </summary>
        /// <param name="logLevel"></param>
        public void SetLogLevel(string logLevel)
        {
            // See SetLogSettings for how "0", "1" and other values are mapped.
            internalRequest.LogLevel = logLevel;
            Logger.LogDebug("PasarelaWeb layer has set the log level: " + logLevel);
        }

        /// <summary>
        /// Sets the maximum time amount in seconds our PasarelaWeb S/IP is commiting until a error ocurres
        /// </summary>
        /// <param name="timeOut"></param>
        public void SetTimeOut(int timeOut)
        {
            // Stored as decimal text, so 30 becomes "30".
            internalRequest.ConnectorTimeOut = timeOut.ToString();
            Logger.LogDebug("PasarelaWeb layer has set the connector time out: " + timeOut);

        }

        private void LoadServiceData()
        {
            var xml = new PasarelaWebDocument(internalRequest.Data);

            try
            {
                SetCodigoNotario(xml.Cuv);
                SetEmisor(xml.Issuer);
                SetProveedor(xml.Provider);
                SetAplicacion(xml.Application);
                SetVersionAplicacion(xml.ApplicationVersion);

                Logger.LogInfo("Service XML - " + internalRequest.Data);
            }
            catch (Exception ex)
            {
                Logger.LogCritical("LoadServiceData - " + ex.Message);
                throw new PasarelaSignoInvalidDataDocumentException();
            }
        }
    }
}
