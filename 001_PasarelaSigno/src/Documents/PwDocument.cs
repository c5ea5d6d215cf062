/*
 * Base XmlDocument for gateway messages that exposes message fields as properties backed by XPath
 * queries. The constructor binds the sg prefix to the gateway namespace in NamespaceManager, and
 * GetNode passes that manager so every sg: path resolves. Subclasses load their content only after
 * this constructor has run. Getters return null when a node is absent, while the setters other
 * than Id expect the node to exist already.
 */
using System.Xml;
using System.Xml.Schema;
using PasarelaSigno.ServiceDispatcher;
using PasarelaSigno.Log;

namespace PasarelaSigno.Documents
{
    internal class PwDocument : XmlDocument
    {
        public const string SignoGateNamespace = "urn:quavifen:signo:signogate";
        public const string DefaultEncoding = "ISO-8859-1";
        /// <summary>
        /// Matches the id attribute of the root element, whatever the root element is named.
        /// </summary>
        public const string IdNodeXPath = @"/*/attribute::id";
        public const string BodyNodeXPath = @"//sg:body";
        public const string DataNodeXPath = @"//sg:body/sg:data";
        protected XmlNamespaceManager NamespaceManager;

        public string XSchema
        {
            get
            {
                // The attribute is looked up by the qualified name xsi:schemaLocation, so a
                // document that uses another prefix for that namespace gives null.
                return this.DocumentElement?.Attributes.GetNamedItem("xsi:schemaLocation")?.InnerText;
            }
        }

        public string Data
        {
            get
            {
                return this.GetNode(DataNodeXPath)?.InnerXml;
            }

            set
            {
                // Throws if the data node is missing; the value is parsed as markup, so it must be
                // a well-formed XML fragment.
                this.GetNode(DataNodeXPath).InnerXml = value;
            }
        }

        public bool HasId
        {
            get
            {
                return this.GetNode(IdNodeXPath) != null;
            }
        }

        public string Id
        {
            get
            {
                return this.GetNode(IdNodeXPath)?.InnerText;
            }

            set
            {
                XmlNode node = this.GetNode(IdNodeXPath);
                // The id attribute is created on first use, on the root element.
                if (node == null)
                    node = this.DocumentElement.Attributes.Append(this.CreateAttribute("id"));
                node.InnerText = value;
            }
        }

        public PwDocument() : base()
        {
            this.NamespaceManager = new XmlNamespaceManager(this.NameTable);
            this.NamespaceManager.AddNamespace("sg", SignoGateNamespace);
            XmlDeclaration decl = CreateXmlDeclaration("1.0", DefaultEncoding, "yes");
            XmlNode root = this.DocumentElement;
            this.InsertBefore(decl, root);
        }

        protected bool IsDocumentValid()
        {
            try
            {
                return true;
            }
            catch (XmlException e)
            {
                Logger.LogError("The document did not pass the validation. " + e.Message);
                return false;
            }
        }

        public XmlNode GetNode(string path)
        {
            return this.SelectSingleNode(path, this.NamespaceManager);
        }
    }
}
