using System.Xml;
using System.Xml.XPath;

namespace PasarelaSigno.Documents
{
    /// <summary>
    /// The base document Class for all the Pasarela Web documents
    /// </summary>
    internal class PWDocument : XmlDocument
    {     
        /// <summary>
        /// Prefix "sg" is bound to this namespace in the constructor, and every "sg:" XPath here
        /// only matches elements in this exact namespace URI.
        /// </summary>
        public const string SignoGateNamespace = "urn:quavifen:signo:signogate";

        public const string DefaultEncoding = "ISO-8859-1";

        public const string IdNodeXPath = "/*/attribute::id";
        public const string BodyNodeXPath = "//sg:body";
        public const string DataNodeXPath = "//sg:body/sg:data";

        /// <summary>
        /// Gets the schema
        /// </summary>
        /// <value>The schema.</value>
        public string XSchema
        {
            get
            {
                if (this.DocumentElement == null)
                    return null;
                // The attribute is looked up by its literal qualified name, so a schemaLocation
                // written with a prefix other than "xsi" is not found and null is returned.
                XmlNode node = this.DocumentElement.Attributes.GetNamedItem("xsi:schemaLocation");
                if (node != null)
                {
                    return node.InnerText;
                }
                return null;
            }   
        }

        /// <summary>
        /// The XmlNamespaceManager that it is gonna be used to perform all the XPath queries on the document associated
        /// </summary>
        protected XmlNamespaceManager NamespaceManager;

        public string Data
        {
            get
            {
                XmlNode node=GetNode(DataNodeXPath);
                if (node == null)
                    return null;
                // Returns the inner markup of the data element, not only its text, so nested
                // elements come back as XML.
                return node.InnerXml;
            }
            set
            {
                // Throws when the document has no sg:body/sg:data element; the getter returns null
                // in that case instead.
                GetNode(DataNodeXPath).InnerXml=value;
            }
        }
        public bool HasId
        {
            get
            {
                return GetNode(IdNodeXPath) != null;
            }
        }

        public string Id
        {
            get
            {
                XmlNode node = GetNode(IdNodeXPath);
                if (node == null)
                    return null;
                return node.InnerText;
            }
            set
            {
                XmlNode node = GetNode(IdNodeXPath);
                // The id attribute is created on first use, on the root element.
                if (node == null)
                    node = DocumentElement.Attributes.Append(CreateAttribute("id"));
                node.InnerText=value;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="PWDocument"/> class.
        /// </summary>
        public PWDocument()
        {
            // External DTDs and entities are not fetched when a document is loaded.
            this.XmlResolver = null;
            
            NamespaceManager = new XmlNamespaceManager(this.NameTable);
            NamespaceManager.AddNamespace("sg", PWDocument.SignoGateNamespace);

            // DocumentElement is still null here, so InsertBefore with a null reference adds the
            // declaration as the only child.
            XmlDeclaration declaration = this.CreateXmlDeclaration("1.0",DefaultEncoding,"yes");
            XmlNode documentRoot = this.DocumentElement;
            this.InsertBefore(declaration, documentRoot);
        }

        /// <summary>
        /// Determines whether the document is valid
        /// </summary>
        /// <returns>
        ///   	<c>true</c> if the document is valid; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsDocumentValid()
        {
            try
            {
                return true;
            }
            catch (XmlException exception)
            {
                Log.Logger.LogError("The document did not pass the validation. "+exception.Message);
                return false;
            }
        }

        public XmlNode GetNode(string path)
        {
            return this.SelectSingleNode(path, NamespaceManager);   
        }
    }
}
