/*
 * Response documents are loaded from an embedded template and stamped with the current time on
 * construction. Outcome is stored as the result attribute of sg:outcome, and FailureReason is that
 * element's text. Timestamp is held in a field and also written into sg:timestamp.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.IO;
using System.Reflection;

namespace PasarelaSigno.Documents
{
    internal class Response : PWDocument
    {

        public const string OutcomeOk = "Ok";
        public const string OutcomeWarning = "Warning";
        public const string OutcomeFailed = "Failed";

        public const string OutcomeNodeXPath = "//sg:head/sg:outcome";
        public const string TimestampNodeXPath = "//sg:head/sg:timestamp";
        public const string ResultNodeXPath = "//sg:head/sg:outcome/attribute::result";

        public const string ResultAttributeName = "result";

        protected const string TemplateResourceLocation = "PasarelaSigno.Resources.ResponseTemplate.xml";

        /// <summary>
        /// The Timestamp getter returns this field, not text parsed from the XML, so it always
        /// reflects the last value assigned.
        /// </summary>
        private DateTime InternalTimestamp;

        public string Outcome
        {
            get
            {
                XmlNode node = GetNode(ResultNodeXPath);
                if (node == null)
                    return null;
                return node.InnerText;
            }
            // The result attribute is created on first use, but sg:outcome itself must already
            // exist, as it does in the template.
            set
            {
                XmlNode node=GetNode(ResultNodeXPath);
                if (node == null)
                {
                    XmlNode RootNode = GetNode(OutcomeNodeXPath);
                    node = RootNode.Attributes.Append(CreateAttribute(ResultAttributeName));
                }
                node.InnerText=value;
            }
        }

        public DateTime Timestamp
        {
            get
            {
                return InternalTimestamp;
            }
            set
            {
                // The field is cached before the node check, so Timestamp keeps its value even
                // when the document has no timestamp node.
                InternalTimestamp = value; 
                XmlNode node = GetNode(TimestampNodeXPath);
                if (node != null)
                {
                    //The date has to be returned in this format: 
                    //YYYY-MM-DDTHH:mm:ss
                    node.InnerText = value.ToString("yyyy-MM-dd")+"T"+value.ToString("HH:mm:ss");
                }
            }
        }

        public string FailureReason
        {
            get
            {
                // Setting InnerText replaces the element's children but not its attributes, so the
                // Outcome result attribute survives a FailureReason change.
                XmlNode node = GetNode(OutcomeNodeXPath);
                if (node == null)
                    return null;

                return node.InnerText;
            }
            set
            {
                GetNode(OutcomeNodeXPath).InnerText=value;
            }
        }


        public Response()
            : base()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            using (Stream resource = assembly.GetManifestResourceStream(TemplateResourceLocation))
                this.Load(resource);
            // This runs after Load so the value lands in the template's timestamp node.
            this.Timestamp = DateTime.Now;
        }
        
    }
}
