// Stand-in for Microsoft.Web.Services2 (WSE 2.0), which no package registry serves: an attachment
// sent or received as a DIME record beside the SOAP envelope.
using System;
using System.IO;

namespace Microsoft.Web.Services2.Dime
{
    public enum TypeFormat
    {
        MediaType = 1
    }

    public class DimeAttachment
    {
        public DimeAttachment(string type, TypeFormat typeFormat, Stream stream)
        {
            Type = type;
            TypeFormat = typeFormat;
            Stream = stream;
            Id = "uuid:" + Guid.NewGuid();
        }

        /// <summary>
        /// Reads the attachment from the file at path, which must exist.
        /// </summary>
        public DimeAttachment(string type, TypeFormat typeFormat, string path)
            : this(type, typeFormat, new MemoryStream(File.ReadAllBytes(path)))
        {
        }

        public Stream Stream { get; }

        internal string Type { get; }

        internal TypeFormat TypeFormat { get; }

        internal string Id { get; set; }
    }
}

namespace Microsoft.Web.Services2.Attachments
{
    using System.Collections.ObjectModel;
    using Microsoft.Web.Services2.Dime;

    public class AttachmentCollection : Collection<DimeAttachment>
    {
    }
}
