using System;
using System.IO;
using System.Reflection;
using System.Xml;
using PasarelaSigno.Documents;
using PasarelaSigno.Log;
using PasarelaSigno.ServiceDispatcher;

namespace PasarelaSigno.Proxies
{
    /// <summary>
    /// Extends the proxy class, remote services that respect Notariado's interoperability standard.
    /// </summary>
    internal class RemoteServiceProxy : Proxy
    {
        private const string GeneratorProvider = "Quavifen";
        private const string GeneratorApplication = "SignoGate";
        private const string Destination = "CGN";
        private const sbyte RequestMessageType = 1;

        public string DefaultNamespace;
        public string NamespacePrefix;
        public string CuvXPath;
        public string SenderXPath;

        /// <summary>
        /// Sends the request data to the remote service dispatcher and adds its answer to the response.
        /// </summary>
        protected override void ProcessRequest()
        {
            XmlDocument data = new XmlDocument();
            try
            {
                data.LoadXml(Request.Data);
            }
            catch(System.Xml.XmlException)
            {
                data.LoadXml(File.ReadAllText(Request.Data));
            }

            XmlNamespaceManager xmlNsManager = new XmlNamespaceManager(data.NameTable);
            xmlNsManager.AddNamespace(NamespacePrefix, DefaultNamespace);

            SERVICE_DISPATCHER dispatcherData = new SERVICE_DISPATCHER();
            if (!string.IsNullOrEmpty(Request.Cuv))
                dispatcherData.CUV = Request.Cuv;
            else
            {
                try
                {
                    dispatcherData.CUV = data.SelectSingleNode(CuvXPath, xmlNsManager).InnerText;
                    dispatcherData.EMISOR = data.SelectSingleNode(SenderXPath, xmlNsManager)?.InnerText;
                }
                catch (NullReferenceException)
                {
                    Logger.LogError("The proxy has not found CUV data where expected.");
                    throw new PasarelaSignoInvalidDataDocumentException();
                }
            }

            if (!string.IsNullOrEmpty(Request.Issuer))
                dispatcherData.EMISOR = Request.Issuer;
            else
            {
                try
                {
                    dispatcherData.EMISOR = data.SelectSingleNode(SenderXPath, xmlNsManager).InnerText;
                }
                catch (NullReferenceException)
                {
                    Logger.LogError("The proxy has not found ISSUER data where expected.");
                    throw new PasarelaSignoInvalidDataDocumentException();
                }
            }
            

            dispatcherData.SERVICIO = Request.Service;
            dispatcherData.TIMESTAMP = DateTime.Now;
            dispatcherData.TIPO_MSJ = RequestMessageType;
            dispatcherData.RECEP = Destination;

            dispatcherData.GENERADOR = new GENERADORType();
            dispatcherData.GENERADOR.NOMBRE_APLICACION = GeneratorApplication;
            dispatcherData.GENERADOR.NOMBRE_PROVEEDOR = GeneratorProvider;
            dispatcherData.GENERADOR.VERSION_APLICACION = Assembly.GetExecutingAssembly().FullName;

            Logger.LogDebug("Service: " + Request.Service + " called by Remote Service Proxy");
            Logger.LogDebug("CUV set: " + dispatcherData.CUV);
            Logger.LogDebug("EMISOR set: " + dispatcherData.EMISOR);
            Logger.LogDebug("SERVICIO set: " + dispatcherData.SERVICIO);
            Logger.LogDebug("TIMESTAMP set: " + dispatcherData.TIMESTAMP);
            Logger.LogDebug("RECEP set: " + dispatcherData.RECEP);

            ServiceDispatcherService dispatcher = new ServiceDispatcherService();
            dispatcher.Url = GetProxyParameter("server");
            Logger.LogDebug("URL Server: " + dispatcher.Url);
            dispatcher.SERVICE_DISPATCHERValue = dispatcherData;
            Logger.LogDebug("Begin service");
            XmlElement responseData = dispatcher.process(data.DocumentElement, dispatcherData);
            XmlNode responseBody = Response.GetNode(PwDocument.DataNodeXPath);

            if (responseBody == null)
            {
                XmlNode responseBodyParent = Response.GetNode(PwDocument.BodyNodeXPath);

                if (responseBodyParent == null)
                    responseBodyParent = Response.DocumentElement.AppendChild(Response.CreateElement("body", PwDocument.SignoGateNamespace));

                responseBody = responseBodyParent.AppendChild(Response.CreateElement("data", PwDocument.SignoGateNamespace));
            }

            responseBody.AppendChild(Response.ImportNode(responseData, true));
            Logger.LogDebug("End service");
        }
    }
}
