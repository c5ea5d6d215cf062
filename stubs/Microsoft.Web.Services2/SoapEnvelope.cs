// Stand-in for Microsoft.Web.Services2 (WSE 2.0), which no package registry serves: the outgoing
// SOAP envelope, the filters run over it, and the per-call context that holds the attachments.
using System.Collections.ObjectModel;
using System.Xml;
using Microsoft.Web.Services2.Attachments;

namespace Microsoft.Web.Services2
{
    public class SoapEnvelope : XmlDocument
    {
        internal const string Namespace = "http://schemas.xmlsoap.org/soap/envelope/";

        public XmlElement Header
        {
            get { return DocumentElement["Header", Namespace]; }
        }
    }

    public abstract class SoapOutputFilter
    {
        public abstract void ProcessMessage(SoapEnvelope envelope);
    }

    public class Pipeline
    {
        public Collection<SoapOutputFilter> OutputFilters { get; } = new Collection<SoapOutputFilter>();
    }

    public class SoapContext
    {
        public AttachmentCollection Attachments { get; } = new AttachmentCollection();
    }
}
