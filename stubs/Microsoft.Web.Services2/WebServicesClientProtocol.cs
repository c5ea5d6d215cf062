// Stand-in for Microsoft.Web.Services2 (WSE 2.0), which no package registry serves. The SOAP call
// itself is made by SoapHttpClientProtocol; this class takes the envelope it writes, adds the
// WS-Addressing Action header, runs the output filters over it, and sends it alone or, when the
// request has attachments, as the first record of a DIME message. A DIME answer is split back
// into the envelope, which SoapHttpClientProtocol reads, and the response context's attachments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using Microsoft.Web.Services2.Dime;

namespace Microsoft.Web.Services2
{
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        private const string AddressingNamespace = "http://schemas.xmlsoap.org/ws/2004/03/addressing";

        public SoapContext RequestSoapContext { get; } = new SoapContext();

        public SoapContext ResponseSoapContext { get; private set; } = new SoapContext();

        public Pipeline Pipeline { get; } = new Pipeline();

        protected override WebRequest GetWebRequest(Uri uri)
        {
            return new EnvelopeRequest(this, (HttpWebRequest)base.GetWebRequest(uri));
        }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            return ((EnvelopeRequest)request).GetResponse();
        }

        private SoapEnvelope PrepareEnvelope(byte[] written, string action)
        {
            var envelope = new SoapEnvelope();
            envelope.Load(new MemoryStream(written));
            if (envelope.Header == null)
                envelope.DocumentElement.PrependChild(envelope.CreateElement("soap", "Header", SoapEnvelope.Namespace));

            // Only wsa:Action is added in this stub; WSE 2.0 also writes MessageID, ReplyTo and To
            // addressing headers, so a server that checks those finds them missing here.
            XmlElement actionHeader = envelope.CreateElement("wsa", "Action", AddressingNamespace);
            actionHeader.InnerText = action;
            envelope.Header.AppendChild(actionHeader);

            foreach (SoapOutputFilter filter in Pipeline.OutputFilters)
                filter.ProcessMessage(envelope);
            return envelope;
        }

        private WebResponse Send(HttpWebRequest request, byte[] written)
        {
            string action = (request.Headers["SOAPAction"] ?? string.Empty).Trim('"');
            byte[] envelope = Encoding.UTF8.GetBytes(PrepareEnvelope(written, action).OuterXml);

            if (RequestSoapContext.Attachments.Count > 0)
                request.ContentType = DimeMessage.ContentType;
            using (Stream body = request.GetRequestStream())
            {
                if (RequestSoapContext.Attachments.Count == 0)
                {
                    body.Write(envelope, 0, envelope.Length);
                }
                else
                {
                    var records = new List<DimeRecord>();
                    records.Add(new DimeRecord { TypeFormat = DimeMessage.UriTypeFormat, Type = DimeMessage.EnvelopeType, Id = "uuid:" + Guid.NewGuid(), Data = envelope });
                    foreach (DimeAttachment attachment in RequestSoapContext.Attachments)
                    {
                        var data = new MemoryStream();
                        attachment.Stream.CopyTo(data);
                        records.Add(new DimeRecord { TypeFormat = (byte)attachment.TypeFormat, Type = attachment.Type, Id = attachment.Id, Data = data.ToArray() });
                    }
                    DimeMessage.Write(body, records);
                }
            }

            var response = (HttpWebResponse)request.GetResponse();
            ResponseSoapContext = new SoapContext();
            if (response.ContentType == null || !response.ContentType.StartsWith(DimeMessage.ContentType, StringComparison.OrdinalIgnoreCase))
                return response;

            List<DimeRecord> answer;
            using (response)
            {
                answer = DimeMessage.Read(response.GetResponseStream());
            }
            for (int i = 1; i < answer.Count; i++)
            {
                var attachment = new DimeAttachment(answer[i].Type, (TypeFormat)answer[i].TypeFormat, new MemoryStream(answer[i].Data));
                attachment.Id = answer[i].Id;
                ResponseSoapContext.Attachments.Add(attachment);
            }
#pragma warning disable 612
            return new EnvelopeResponse(response.StatusCode, answer[0].Data);
#pragma warning restore 612
        }

        /// <summary>
        /// Keeps what SoapHttpClientProtocol writes until it asks for the response.
        /// </summary>
        private sealed class EnvelopeRequest : WebRequest
        {
            private readonly WebServicesClientProtocol protocol;
            private readonly HttpWebRequest request;
            private readonly MemoryStream written = new MemoryStream();

            public EnvelopeRequest(WebServicesClientProtocol protocol, HttpWebRequest request)
            {
                this.protocol = protocol;
                this.request = request;
            }

            public override string Method
            {
                get { return request.Method; }
                set { request.Method = value; }
            }

            public override string ContentType
            {
                get { return request.ContentType; }
                set { request.ContentType = value; }
            }

            public override WebHeaderCollection Headers
            {
                get { return request.Headers; }
                set { request.Headers = value; }
            }

            public override Uri RequestUri
            {
                get { return request.RequestUri; }
            }

            /// <summary>
            /// Only synchronous calls get through this stub: BeginGetRequestStream and
            /// BeginGetResponse are not overridden, so SoapHttpClientProtocol's asynchronous calls
            /// end in WebRequest's NotImplementedException, while WSE sends them.
            /// </summary>
            public override Stream GetRequestStream()
            {
                return written;
            }

            public override WebResponse GetResponse()
            {
                return protocol.Send(request, written.ToArray());
            }
        }

        /// <summary>
        /// The envelope of a DIME answer, given to SoapHttpClientProtocol as a plain SOAP answer.
        /// HttpWebResponse can be derived from only by code marked obsolete.
        /// </summary>
        [Obsolete]
        private sealed class EnvelopeResponse : HttpWebResponse
        {
            private readonly HttpStatusCode statusCode;
            private readonly byte[] envelope;

            public EnvelopeResponse(HttpStatusCode statusCode, byte[] envelope)
            {
                this.statusCode = statusCode;
                this.envelope = envelope;
            }

            public override HttpStatusCode StatusCode
            {
                get { return statusCode; }
            }

            public override string ContentType
            {
                get { return "text/xml; charset=utf-8"; }
            }

            public override long ContentLength
            {
                get { return envelope.Length; }
            }

            public override WebHeaderCollection Headers
            {
                get { return new WebHeaderCollection(); }
            }

            public override Stream GetResponseStream()
            {
                return new MemoryStream(envelope);
            }

            public override void Close()
            {
            }
        }
    }
}
