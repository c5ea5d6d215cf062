/*
 * Gateway request message, built either from the embedded request template by the parameterless
 * constructor or from caller-supplied XML text by the string constructor. Each property reads or
 * writes the text of one node under sg:head, using the first match of its XPath. Getters return
 * null when the node is missing, except ConnectorTimeOut, which falls back to a default. The
 * setters throw in that case, because none of them creates the node. Documents and User are not
 * stored in the XML.
 */
using System.IO;
using System.Xml;
using System.Reflection;
using PasarelaSigno.ServiceDispatcher;

namespace PasarelaSigno.Documents
{
    internal class Request : PwDocument
    {
        public const string ServiceNodeXPath = @"//sg:head/sg:service";
        public const string ApplicationNodeXPath = @"//sg:head/sg:origin/sg:application";
        /// <summary>
        /// Targets the version attribute of the application element; unlike PwDocument.Id, the
        /// setter cannot add this attribute if it is absent.
        /// </summary>
        public const string ApplicationVersionNodeXPath = @"//sg:head/sg:origin/sg:application/attribute::version";
        public const string ProviderNodeXPath = @"//sg:head/sg:origin/sg:provider";
        public const string IssuerNodeXPath = @"//sg:head/sg:origin/sg:issuer";
        public const string CuvNodeXPath = @"//sg:head/sg:origin/sg:cuv";
        public const string ApiKeyNodeXPath = @"//sg:head/sg:origin/sg:apikey";
        public const string ConnectorTimeOutNodeXPath = @"//sg:head/sg:origin/sg:timeout";
        public const string LogFileNodeXPath = @"//sg:head/sg:origin/sg:logfile";
        public const string LogLevelNodeXPath = @"//sg:head/sg:origin/sg:loglevel";
        protected const string TemplateResourceLocation = "PasarelaSigno.Resources.RequestTemplate.xml";
        /// <summary>
        /// Held in memory only: nothing in this class writes these strings into the XML.
        /// </summary>
        public string[] Documents;

        public string Service
        {
            get
            {
                return this.GetNode(ServiceNodeXPath)?.InnerText;
            }

            set
            {
                XmlNode node = this.GetNode(ServiceNodeXPath);
                // Throws NullReferenceException when the service node is absent; the same holds
                // for every setter in this class.
                node.InnerText = value;
            }
        }

        public string Application
        {
            get
            {
                return this.GetNode(ApplicationNodeXPath)?.InnerText;
            }

            set
            {
                XmlNode node = this.GetNode(ApplicationNodeXPath);
                node.InnerText = value;
            }
        }

        public string ApplicationVersion
        {
            get
            {
                return this.GetNode(ApplicationVersionNodeXPath)?.InnerText;
            }

            set
            {
                XmlNode node = this.GetNode(ApplicationVersionNodeXPath);
                node.InnerText = value;
            }
        }

        public string Provider
        {
            get
            {
                return this.GetNode(ProviderNodeXPath)?.InnerText;
            }

            set
            {
                XmlNode node = this.GetNode(ProviderNodeXPath);
                node.InnerText = value;
            }
        }

        public string Issuer
        {
            get
            {
                return this.GetNode(IssuerNodeXPath)?.InnerText;
            }

            set
            {
                XmlNode node = this.GetNode(IssuerNodeXPath);
                node.InnerText = value;
            }
        }

        public string Cuv
        {
            get
            {
                return this.GetNode(CuvNodeXPath)?.InnerText;
            }

            set
            {
                XmlNode node = this.GetNode(CuvNodeXPath);
                node.InnerText = value;
            }
        }

        public string ApiKey
        {
            get
            {
                return this.GetNode(ApiKeyNodeXPath)?.InnerText;
            }

            set
            {
                XmlNode node = this.GetNode(ApiKeyNodeXPath);
                node.InnerText = value;
            }
        }

        public string LogFile
        {
            get
            {
                return this.GetNode(LogFileNodeXPath)?.InnerText;
            }

            set
            {
                XmlNode node = this.GetNode(LogFileNodeXPath);
                node.InnerText = value;
            }
        }
        public string LogLevel
        {
            get
            {
                return this.GetNode(LogLevelNodeXPath)?.InnerText;
            }

            set
            {
                XmlNode node = this.GetNode(LogLevelNodeXPath);
                node.InnerText = value;
            }
        }

        public string ConnectorTimeOut
        {
            get
            {
                XmlNode node = this.GetNode(ConnectorTimeOutNodeXPath);
                // A missing sg:timeout gives the string "60000"; an existing node gives its text
                // unchanged, even when it is empty or not a number, because nothing is parsed
                // here.
                return node != null ? node.InnerText : "60000";
            }

            set
            {
                XmlNode node = this.GetNode(ConnectorTimeOutNodeXPath);
                node.InnerText = value;
            }
        }

        public string User
        {
            get
            {
                // Fixed value that is not read from the document and has no setter.
                return "gatewayuser";
            }
        }

        public Request() : base()
        {
            // The template is found by its exact manifest resource name in this library; if that
            // name is not embedded, the stream is null and Load fails.
            Assembly assembly = Assembly.GetExecutingAssembly();
            using (Stream template = assembly.GetManifestResourceStream(TemplateResourceLocation))
                this.Load(template);
        }

        public Request(string source) : base()
        {
            try
            {
                // LoadXml replaces any existing content. A parse failure is rethrown as the
                // bad-source exception, and the XmlException's details are not passed on.
                this.LoadXml(source);
            }
            catch (XmlException)
            {
                throw new PasarelaSignoBadRequestSourceException();
            }
            // The check runs only after a successful parse, so the two exceptions separate text
            // that cannot be parsed from a parsed document that fails the check.
            if (!this.IsDocumentValid())
            {
                throw new PasarelaSignoInvalidDataDocumentException();
            }
        }
    }
}
