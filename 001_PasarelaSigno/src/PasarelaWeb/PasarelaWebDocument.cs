/*
 * Incoming XML is parsed and classified by the exact text of the root's xsi:schemaLocation
 * attribute. The recognised result is either Acafe or Indices. The constructor registers only the
 * namespace prefix of the detected type, and each read-only property switches on Type to choose
 * that type's XPath. An unrecognised schema location leaves Type as Unknown with no prefixes
 * bound, so every property returns null.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace PasarelaSigno.PasarelaWeb
{
    internal class PasarelaWebDocument : XmlDocument
    {
        /// <summary>
        /// The GEP prefix is bound only when the document is detected as Acafe.
        /// </summary>
        private const string AcafeNamespacePrefix = "GEP";
        private const string AcafeNamespace = "http://inti.notariado.org/XML/GEP";
        private const string AcafeSchemaLocation = "http://inti.notariado.org/XML/GEP request-notarias-asentamiento.xsd";

        private const string AcafeCuvXPath = "/GEP:INSERCION_PODERES/GEP:DOCUMENTOS/GEP:ASENTADOR/GEP:NOTARIO/GEP:CODIGO";
        /// <summary>
        /// The "//" lets NOTARIA sit at any depth below ASENTADOR, unlike the fixed paths used for
        /// the other Acafe values.
        /// </summary>
        private const string AcafeIssuerXPath = "/GEP:INSERCION_PODERES/GEP:DOCUMENTOS/GEP:ASENTADOR//GEP:NOTARIA/GEP:CODIGO";
        private const string AcafeProviderXPath = "/GEP:INSERCION_PODERES/GEP:DOCUMENTOS/GEP:ASENTADOR/GEP:APLICACION/GEP:PROVEEDOR";
        private const string AcafeApplicationXPath = "/GEP:INSERCION_PODERES/GEP:DOCUMENTOS/GEP:ASENTADOR/GEP:APLICACION/GEP:NOMBRE";
        private const string AcafeApplicationVersionXPath = "/GEP:INSERCION_PODERES/GEP:DOCUMENTOS/GEP:ASENTADOR/GEP:APLICACION/GEP:VERSION";

        private const string IndicesNamespacePrefix = "in";
        private const string IndicesNamespace = "http://inti.notariado.org/XML";
        private const string IndicesSchemaLocation = "http://inti.notariado.org/XML indice_unico.xsd";

        private const string IndicesCuvXPath = "/in:IND_UNICO/in:DATOS/in:NOTARIO/in:COD_NOTARIO";
        private const string IndicesIssuerXPath = "/in:IND_UNICO/in:CABECERA/in:EMISOR";
        private const string IndicesProviderXPath = "/in:IND_UNICO/in:DATOS/in:GENERADOR/in:NOMBRE_PROVEEDOR";
        private const string IndicesApplicationXPath = "/in:IND_UNICO/in:DATOS/in:GENERADOR/in:NOMBRE_APLICACION";
        private const string IndicesApplicationVersionXPath = "/in:IND_UNICO/in:DATOS/in:GENERADOR/in:VERSION_APLICACION";

        /// <summary>
        /// Unknown is 0, the default for an enum field, so Type stays Unknown until the constructor
        /// assigns it.
        /// </summary>
        public enum Types
        {
            Unknown = 0,
            Acafe = 1,
            Indices = 2
        }

        private XmlNamespaceManager NamespaceManager;

        public Types Type;

        public string Cuv
        {
            get
            {
                // Unknown returns null; for a known type, a missing node makes SelectSingleNode
                // return null, and reading InnerText then throws NullReferenceException.
                switch (Type)
                {
                    case Types.Acafe:
                        return SelectSingleNode(AcafeCuvXPath, NamespaceManager).InnerText;
                    case Types.Indices:
                        return SelectSingleNode(IndicesCuvXPath, NamespaceManager).InnerText;
                    default:
                        return null;
                }
            }
        }

        public string Issuer
        {
            get
            {
                switch (Type)
                {
                    case Types.Acafe:
                        return SelectSingleNode(AcafeIssuerXPath, NamespaceManager).InnerText;
                    case Types.Indices:
                        return SelectSingleNode(IndicesIssuerXPath, NamespaceManager).InnerText;
                    default:
                        return null;
                }
            }
        }

        public string Provider
        {
            get
            {
                switch (Type)
                {
                    case Types.Acafe:
                        return SelectSingleNode(AcafeProviderXPath, NamespaceManager).InnerText;
                    case Types.Indices:
                        return SelectSingleNode(IndicesProviderXPath, NamespaceManager).InnerText;
                    default:
                        return null;
                }
            }
        }


        public string Application
        {
            get
            {
                switch (Type)
                {
                    case Types.Acafe:
                        return SelectSingleNode(AcafeApplicationXPath, NamespaceManager).InnerText;
                    case Types.Indices:
                        return SelectSingleNode(IndicesApplicationXPath, NamespaceManager).InnerText;
                    default:
                        return null;
                }   
            }
        }
        public string ApplicationVersion
        {
            get
            {
                switch (Type)
                {
                    case Types.Acafe:
                        return SelectSingleNode(AcafeApplicationVersionXPath, NamespaceManager).InnerText;
                    case Types.Indices:
                        return SelectSingleNode(IndicesApplicationVersionXPath, NamespaceManager).InnerText;
                    default:
                        return null;
                }   
            }
        }

        public PasarelaWebDocument(string source)
        {
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // source.
            XmlResolver = null;
            // A malformed source throws XmlException from here to the caller. After a successful
            // load, DocumentElement is non-null.
            LoadXml(source);
            // The lookup is by qualified name, so it matches only when the attribute's prefix is
            // literally "xsi".
            XmlNode schemaLocationAttribute = DocumentElement.Attributes.GetNamedItem("xsi:schemaLocation");

            NamespaceManager = new XmlNamespaceManager(NameTable);
            string schema=null;
            if (schemaLocationAttribute != null)
            {
                schema=schemaLocationAttribute.InnerText;
            }
            switch (schema)
            {
                case AcafeSchemaLocation:
                    Type = Types.Acafe;
                    NamespaceManager.AddNamespace(AcafeNamespacePrefix, AcafeNamespace);
                    break;
                case null:
                case IndicesSchemaLocation:
                    Type = Types.Indices; 
                    NamespaceManager.AddNamespace(IndicesNamespacePrefix, IndicesNamespace);
                    break;
                default:
                    // Returning here leaves Type as Unknown and the namespace manager empty.
                    return;
            }
        }
    }
}
