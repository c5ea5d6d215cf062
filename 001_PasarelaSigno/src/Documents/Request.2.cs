/*
 * Request documents sent by end-user applications, built on PWDocument, read and write the header
 * values under sg:head through the base class's GetNode and its "sg" namespace prefix. There are
 * two ways to build one. The parameterless constructor loads an embedded XML template, so every
 * header node already exists. The string constructor parses caller-supplied XML instead. A parse
 * failure becomes PasarelaSignoBadRequestSourceException, and a failed IsDocumentValid check
 * becomes PasarelaSignoInvalidDataDocumentException. The getters return null when their node is
 * missing.
 */
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Reflection;
using System.IO;

namespace PasarelaSigno.Documents
{
    /// <summary>
    /// The request that comes from an End-User application
    /// </summary>
    internal class Request : PWDocument
    {
        /// <summary>
        /// Each path starts with "//", so it matches the first sg:head found anywhere in the
        /// document, not only under the root.
        /// </summary>
        public const string ServiceNodeXPath = "//sg:head/sg:service";
        public const string ApplicationNodeXPath = "//sg:head/sg:origin/sg:application";
        /// <summary>
        /// This selects the version attribute of the application element, not an element; the
        /// setter changes that attribute's value but never creates it.
        /// </summary>
        public const string ApplicationVersionNodeXPath = "//sg:head/sg:origin/sg:application/attribute::version";
        public const string ProviderNodeXPath = "//sg:head/sg:origin/sg:provider";
        public const string IssuerNodeXPath = "//sg:head/sg:origin/sg:issuer";
        public const string CuvNodeXPath = "//sg:head/sg:origin/sg:cuv";

        /// <summary>
        /// This must match the embedded resource's manifest name, or GetManifestResourceStream
        /// returns null and Load fails.
        /// </summary>
        protected const string TemplateResourceLocation = "PasarelaSigno.Resources.RequestTemplate.xml";

        public string[] Documents;

        /// <summary>
        /// Gets or sets the service.
        /// Service that it is asked to the Signogate framework (i.e. Sep, Indices, Nomenclator)
        /// </summary>
        /// <value>The service.</value>
        public string Service
        {
            get
            {             
                XmlNode node = GetNode(ServiceNodeXPath);
                if (node == null)
                    return null;
                return node.InnerText;
            }
            // Like every setter here, this expects the node to exist: on a parsed document that
            // lacks it, GetNode returns null and the assignment throws NullReferenceException.
            set
            {
                XmlNode node = GetNode(ServiceNodeXPath);
                node.InnerText = value;
            }
        }

        /// <summary>
        /// Gets or sets the application.
        /// </summary>
        /// <value>The application.</value>
       public string Application
        {
            get
            {
                XmlNode node = GetNode(ApplicationNodeXPath);
                if (node == null)
                    return null;
                return node.InnerText;
            }
            set
            {
                XmlNode node = GetNode(ApplicationNodeXPath);
                node.InnerText = value;
            }
        }

       public string ApplicationVersion
       {
           get
           {
               XmlNode node = GetNode(ApplicationVersionNodeXPath);
               if (node == null)
                   return null;
               return node.InnerText;
           }
           set
           {
               XmlNode node = GetNode(ApplicationVersionNodeXPath);
               node.InnerText = value;
           }
       }

       public string Provider
       {
           get
           {
               XmlNode node = GetNode(ProviderNodeXPath);
               if (node == null)
                   return null;
               return node.InnerText;
           }
           set
           {
               XmlNode node = GetNode(ProviderNodeXPath);
               node.InnerText = value;
           }
       }

       public string Issuer
       {
           get
           {
               XmlNode node = GetNode(IssuerNodeXPath);
               if (node == null)
                   return null;
               return node.InnerText;
           }
           set
           {
               XmlNode node = GetNode(IssuerNodeXPath);
               node.InnerText = value;
           }
       }

       public string Cuv
       {
           get
           {
               XmlNode node = GetNode(CuvNodeXPath);
               if (node == null)
                   return null;
               return node.InnerText;
           }
           set
           {
               XmlNode node = GetNode(CuvNodeXPath);
               node.InnerText = value;
           }
       }
       public string User 
       {
           get
           {
               // This is a fixed value that does not depend on the document's content.
               return "platonweb";
           }
       }

        public Request()
            : base()
        {
            // The template supplies every node that the setters above write into.
            Assembly asm = Assembly.GetExecutingAssembly();
            using (Stream templateResource = asm.GetManifestResourceStream(TemplateResourceLocation))
                Load(templateResource);
        }

        public Request(string source) : base()
        {
            // Malformed XML is reported as a request-source error instead of a raw XmlException.
            try
            {
                LoadXml(source);
            }
            catch (XmlException)
            {
                throw new PasarelaSignoBadRequestSourceException();
            }
            // Validation runs only after a successful parse, so the two exceptions tell syntax
            // errors apart from content rejected by IsDocumentValid.
            if (!IsDocumentValid())
            {
                throw new PasarelaSignoInvalidDataDocumentException();
            }
        }
    }
}
