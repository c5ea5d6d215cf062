using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security;
using System.Xml;
using Microsoft.Web.Services2.Attachments;
using Microsoft.Web.Services2.Dime;
using PasarelaSigno.Documents;
using PasarelaSigno.Log;
using PasarelaSigno.PlaTON;
using System.Web.Services;

namespace PasarelaSigno.Proxies
{
    /// <summary>
    /// Extends the proxy class, being a service inside a modified version the platon application.
    /// </summary>
    internal class IndicesLocalServiceProxy : Proxy
    {
        private const string GeneratorProvider = "Quavifen";
        private const string GeneratorApplication = "PasarelaSigno";
        private const string Destination = "CGN";
        private const sbyte RequestMessageType = 1;

        public static string DefaultNamespace;
        public static string NamespacePrefix;

        // For documents attached

        private string DocContentPath;
        private string DocContentTypePath;
        private string DocPath;

        private string DataPath;

    
        /// <summary>
        /// Builds a new instance of the IndicesLocalServiceProxy class.
        /// </summary>
        public IndicesLocalServiceProxy()
        {
            DefaultNamespace = "http://inti.notariado.org/XML";
            NamespacePrefix = "sg";

            DocContentPath = "sg:contents";
            DocContentTypePath = "sg:type";
            DocPath = "//sg:body/sg:documents/sg:document";

            DataPath = "//sg:body";
        }

        /// <summary>
        /// This method construct the documents section of the request XML based on the array of paths
        /// given with the original request
        /// </summary>
        /// <param name="request">original Request document</param>
        private void CreateDocumentXML(Request request)
        {
#if (DEBUG)
            Logger.LogDebug("-> CreateDocumentXML {");
#endif

            XmlNodeList xmlDocNodeList; XmlDocumentFragment newDocs; string docPars;
            XmlNamespaceManager xmlNsManager = new XmlNamespaceManager(Request.NameTable);
            xmlNsManager.AddNamespace(NamespacePrefix, PwDocument.SignoGateNamespace);

            // Create the node with documents inside
            try
            {
                // If not exist, create it
                xmlDocNodeList = request.SelectNodes(DocPath, xmlNsManager);
                if (xmlDocNodeList.Count == 0)
                {
                    // Create the fragment where the new nodes will plug
                    newDocs = Request.CreateDocumentFragment();

                    // Construct the new documents section
                    docPars = "<documents>";
                    foreach (string element in request.Documents)
                    {
                        try
                        {
                            // Build the new attachment part
                            if (!File.Exists(element))
                                docPars += "<document type=\"reference\">";
                            else
                                docPars += "<document type=\"attachment\">";

                            docPars += "<type>text/plain</type>";
                            docPars += "<contents>";
                            docPars += SecurityElement.Escape(element);
                            docPars += "</contents>";
                            docPars += "</document>";
                        }
                        catch (Exception eError)
                        {
                            Logger.LogError("IndicesLocalServiceProxy->CreateDocumentXML->Element (" + element + ")-->(" + eError.Message + ")");
                        }
                    }
                    docPars += "</documents>";


                    // pass the string data to XML document
                    newDocs.InnerXml = docPars;

                    // Construct PEtition message
                    XmlNode requestBody = Request.DocumentElement.SelectSingleNode(DataPath, xmlNsManager);
                    // Write just after last node in the body element, the new constructed node
                    requestBody.InsertAfter(newDocs, requestBody.LastChild);
                    request.InnerXml = request.InnerXml.Replace("<documents xmlns=\"\">", "<documents>");
                }
            }
            catch (Exception eError)
            {
                Logger.LogError("IndicesLocalServiceProxy->CreateDocumentXML (" + eError.Message + ")");
                throw new PasarelaSignoInvalidAttachmentException(eError.Message);
            }

#if (DEBUG)
            Logger.LogDebug("}");
#endif
        }

        /// <summary>
        /// This method create an array of attachments with all documets attached to request XML petition
        /// </summary>
        /// <param name="xmlData">original Usr XML document</param>
        /// <returns>Dim Attachment array</returns>
        private DimeAttachment[] GetAttach(XmlDocument xmlData)
        {
#if (DEBUG)
            Logger.LogDebug("-> GetAttach {");
#endif

            string attachType;
            string attachFmt;
            string attachSource;
            ArrayList arrExit = new ArrayList();

            XmlNamespaceManager xmlNsManager = new XmlNamespaceManager(Request.NameTable);
            DimeAttachment dmAttach = null;
            xmlNsManager.AddNamespace(NamespacePrefix, PwDocument.SignoGateNamespace);

            // Load data
            try
            {
                XmlNodeList xmlDocs = xmlData.SelectNodes(DocPath, xmlNsManager);
                foreach (XmlNode xmlDocNode in xmlDocs)
                {
                    // Obtains attachment type
                    attachType = xmlDocNode.Attributes.GetNamedItem("type").Value;

                    // Obtain attach media type (formart)
                    attachFmt = xmlDocNode.SelectSingleNode(DocContentTypePath, xmlNsManager).InnerXml;

                    // Obtain the file path
                    attachSource = xmlDocNode.SelectSingleNode(DocContentPath, xmlNsManager).InnerText;

                    // If it's an attachment we need read the file
                    if (attachType == "attachment")
                    {
                        MemoryStream mmLocal = new MemoryStream(File.ReadAllBytes(attachSource));
                        dmAttach = new DimeAttachment(attachFmt, TypeFormat.MediaType, mmLocal);
                    }
                    else if (attachType == "reference")
                        dmAttach = new DimeAttachment(attachFmt, TypeFormat.MediaType, attachSource);

                    // Load on collection
                    arrExit.Add(dmAttach);
                }
            }
            catch (Exception AttachError)
            {
                Logger.LogError("IndicesLocalServiceProxy->GetAttach (" + AttachError.Message + ")");

                arrExit.Clear();
                throw new PasarelaSignoInvalidAttachmentException(AttachError.Message);
            }

#if (DEBUG)
            Logger.LogDebug("}");
#endif

            return (DimeAttachment[])arrExit.ToArray(typeof(DimeAttachment));
        }

        /// <summary>
        /// Sends the request data and its attachments to the local service dispatcher and adds its answer to the response.
        /// </summary>
        protected override void ProcessRequest()
        {
#if (DEBUG)
            Logger.LogDebug(" --- Start IndicesLocalServiceProxy.ProcessRequest --- ");
#endif

            XmlDocument xmlData = new XmlDocument();
            try
            {
                xmlData.LoadXml(Request.Data);
            }
            catch
            {
                xmlData.LoadXml(File.ReadAllText(Request.Data));
            }

            if (Request.Documents != null && Request.Documents.Length > 0)
                CreateDocumentXML(Request);

            XmlNamespaceManager xmlNsManager = new XmlNamespaceManager(xmlData.NameTable);
            xmlNsManager.AddNamespace(NamespacePrefix, DefaultNamespace);

            SERVICE_DISPATCHER dispatcherData = new SERVICE_DISPATCHER();

            try
            {
                dispatcherData.CUV = this.Request.Cuv;
                dispatcherData.EMISOR = EMISORType.NOTARIA;
                dispatcherData.NOTARIA = this.Request.Issuer;
            }
            catch (NullReferenceException)
            {
                Logger.LogError("The proxy has not found source data where expected.");
                throw new PasarelaSignoInvalidDataDocumentException();
            }

            dispatcherData.SERVICIO = Request.Service;
            dispatcherData.USUARIO = Request.User;
            dispatcherData.TIMESTAMP = DateTime.Now;
            dispatcherData.TIPO_MSJ = RequestMessageType;
            dispatcherData.RECEP = Destination;
            dispatcherData.GENERADOR = new GENERADORType();
            dispatcherData.GENERADOR.NOMBRE_APLICACION = GeneratorApplication;
            dispatcherData.GENERADOR.NOMBRE_PROVEEDOR = GeneratorProvider;

            dispatcherData.GENERADOR.VERSION_APLICACION = Assembly.GetExecutingAssembly().FullName;

            Logger.LogDebug("Service: " + Request.Service + " called by PlaTON");
            Logger.LogDebug("CUV set: " + dispatcherData.CUV);
            Logger.LogDebug("EMISOR set: " + dispatcherData.EMISOR);
            Logger.LogDebug("NOTARIA set: " + dispatcherData.NOTARIA);
            Logger.LogDebug("SERVICIO set: " + dispatcherData.SERVICIO);
            Logger.LogDebug("USUARIO set: " + dispatcherData.USUARIO);
            Logger.LogDebug("TIMESTAMP set: " + dispatcherData.TIMESTAMP);
            Logger.LogDebug("RECEP set: " + dispatcherData.RECEP);

            PlaTON.ServiceDispatcher dispatcher = new PlaTON.ServiceDispatcher();
            dispatcher.Url = "http://" + ServiceSettings.PlatonIp + GetProxyParameter("server");
            Logger.LogDebug("URL Server: " + dispatcher.Url);
            dispatcher.SERVICE_DISPATCHERValue = dispatcherData;
#if (DEBUG)
            Logger.LogDebug("Searching files");
#endif
            try
            {
                DimeAttachment[] xmlAttach = this.GetAttach(this.Request);

                if (xmlAttach.Length > 0)
                    dispatcher.RequestSoapContext.Attachments.Add(xmlAttach[0]);

                dispatcher.Pipeline.OutputFilters.Add(new SignoOutputFilter());

                Logger.LogDebug("Begin SOAP request");
                XmlElement responseData = dispatcher.processwa(xmlData.DocumentElement);

                // Get the Attachments Coming from the Service
                for (int i = 0; i < dispatcher.ResponseSoapContext.Attachments.Count; i++)
                {
                    FileStream swFile = new FileStream(ServiceSettings.AttachmentsPath + "DownFile" + i.ToString().PadRight(3, '0') + ".bin", FileMode.Create);
                    int bBytes = 0;
                    while (bBytes != -1)
                    {
                        bBytes = dispatcher.ResponseSoapContext.Attachments[i].Stream.ReadByte();
                        if (bBytes != -1)
                            swFile.WriteByte((byte)bBytes);
                    }
                    swFile.Flush();
                    swFile.Close();
                }

                XmlNode responseBody = Response.GetNode(PwDocument.DataNodeXPath);

                if (responseBody == null)
                {
                    XmlNode responseBodyParent = Response.GetNode(PwDocument.BodyNodeXPath);

                    if (responseBodyParent == null)
                        responseBodyParent = Response.DocumentElement.AppendChild(Response.CreateElement("body", PwDocument.SignoGateNamespace));

                    responseBody = responseBodyParent.AppendChild(Response.CreateElement("data", PwDocument.SignoGateNamespace));
                }

                responseBody.AppendChild(Response.ImportNode(responseData, true));
                Logger.LogDebug("End SOAP REQUEST");
            }
            catch (Exception eError)
            {
                Logger.LogError(eError.Message);
                throw new PasarelaSignoInvalidDataDocumentException();
            }

#if (DEBUG)
            Logger.LogDebug(" ---  End IndicesLocalServiceProxy.ProcessRequest  --- ");
#endif
        }
    }
}
