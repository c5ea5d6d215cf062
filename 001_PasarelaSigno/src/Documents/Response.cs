/*
 * Gateway response message, loaded from the embedded response template and stamped with the
 * current local time when it is constructed. The outcome element holds two values: its result
 * attribute carries Outcome, for which the Ok, Warning and Failed constants are provided, and its
 * text carries FailureReason.
 */
using System;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Configuration.Install;
using PasarelaSigno.ServiceDispatcher;

namespace PasarelaSigno.Documents
{
    internal class Response : PwDocument
    {
        public const string OutcomeOk = "Ok";
        public const string OutcomeWarning = "Warning";
        public const string OutcomeFailed = "Failed";
        public const string OutcomeNodeXPath = @"//sg:head/sg:outcome";
        public const string TimestampNodeXPath = @"//sg:head/sg:timestamp";
        public const string ResultNodeXPath = @"//sg:head/sg:outcome/attribute::result";
    
        public const string ResultAttributeName = "result";
        protected const string TemplateResourceLocation = "PasarelaSigno.Resources.ResponseTemplate.xml";

        /// <summary>
        /// Timestamp is returned from this field and not parsed back from the XML, so it keeps full
        /// DateTime precision.
        /// </summary>
        private DateTime internalTimestamp;

        public Response() : base()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            using (Stream template = assembly.GetManifestResourceStream(TemplateResourceLocation))
                this.Load(template);
            // Must follow Load, because before it the timestamp node does not exist and only the
            // field would be set.
            this.Timestamp = DateTime.Now;
        }

        public string Outcome
        {
            get
            {
                return this.GetNode(ResultNodeXPath)?.InnerText;
            }

            set
            {
                XmlNode node = GetNode(ResultNodeXPath);
                if (node == null)
                {
                    XmlNode outcomeNode = GetNode(OutcomeNodeXPath);
                    // The result attribute is created on the first set, which requires the outcome
                    // element to exist.
                    node = outcomeNode.Attributes.Append(this.CreateAttribute(ResultAttributeName));
                }
                node.InnerText = value;
            }
        }

        public DateTime Timestamp
        {
            get
            {
                return this.internalTimestamp;
            }
            set
            {
                this.internalTimestamp = value;
                XmlNode node = GetNode(TimestampNodeXPath);
                if(node != null)
                {
                    // Writes the date and the time joined by a literal T, to whole seconds and
                    // with no offset.
                    node.InnerText = value.ToString(@"yyyy-MM-dd") + "T" + value.ToString(@"HH:mm:ss");
                }
            }
        }

        public string FailureReason
        {
            get
            {
                return this.GetNode(OutcomeNodeXPath)?.InnerText;
            }

            set
            {
                // Setting InnerText replaces the element's children but not its attributes, so a
                // result already written by Outcome is kept.
                this.GetNode(OutcomeNodeXPath).InnerText = value;
            }
        }
    }
}
