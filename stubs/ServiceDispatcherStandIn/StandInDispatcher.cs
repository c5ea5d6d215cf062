// Stand-in for the ServiceDispatcher servers (the remote notarial dispatcher and PlaTON's local
// one) and for the settings update service, none of which can be reached here. It answers SOAP
// 1.1 "process" and "processwa" calls, plain or DIME, with a SERVICE_DISPATCHER_RESPONSE built
// from what it received, carries DIME attachments back, and serves files of a folder to GET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Web.Services2.Dime;

namespace ServiceDispatcherStandIn
{
    public sealed class StandInDispatcher : IDisposable
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string DispatcherNamespace = "http://inti.notariado.org/XML";
        private const string AddressingNamespace = "http://schemas.xmlsoap.org/ws/2004/03/addressing";

        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;

        public StandInDispatcher(int port, string folder)
        {
            this.folder = folder;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8001;
            string folder = args.Length > 1 ? args[1] : Directory.GetCurrentDirectory();
            using (new StandInDispatcher(port, folder))
            {
                Console.WriteLine("ServiceDispatcher stand-in on http://127.0.0.1:" + port + "/, files from " + Path.GetFullPath(folder));
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    if (context.Request.HttpMethod == "GET")
                        ServeFile(context);
                    else
                        Answer(context);
                }
                catch (Exception ex)
                {
                    Reply(context.Response, 500, "text/xml; charset=utf-8", Envelope("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>"));
                }
            }
        }

        private void ServeFile(HttpListenerContext context)
        {
            string path = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
            if (File.Exists(path))
                Reply(context.Response, 200, "text/xml", File.ReadAllBytes(path));
            else
                Reply(context.Response, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
        }

        private static void Answer(HttpListenerContext context)
        {
            var received = new MemoryStream();
            context.Request.InputStream.CopyTo(received);
            received.Position = 0;

            bool dime = (context.Request.ContentType ?? string.Empty).StartsWith(DimeMessage.ContentType, StringComparison.OrdinalIgnoreCase);
            List<DimeRecord> records = dime ? DimeMessage.Read(received) : null;

            var envelope = new XmlDocument();
            envelope.Load(dime ? new MemoryStream(records[0].Data) : received);
            var names = new XmlNamespaceManager(envelope.NameTable);
            names.AddNamespace("soap", SoapNamespace);
            names.AddNamespace("sd", DispatcherNamespace);
            names.AddNamespace("wsa", AddressingNamespace);

            XmlNode header = envelope.SelectSingleNode("/soap:Envelope/soap:Header/sd:SERVICE_DISPATCHER", names);
            XmlNode action = envelope.SelectSingleNode("/soap:Envelope/soap:Header/wsa:Action", names);
            XmlNode request = envelope.SelectSingleNode("/soap:Envelope/soap:Body/*", names);
            if (request != null && request.LocalName == "SERVICE_DISPATCHER_REQUEST" && request.FirstChild is XmlElement)
                request = request.FirstChild;

            var answer = new StringBuilder("<SERVICE_DISPATCHER_RESPONSE xmlns=\"" + DispatcherNamespace + "\"><RESULTADO>");
            foreach (string name in new[] { "SERVICIO", "CUV", "EMISOR", "NOTARIA" })
            {
                XmlNode value = header?.SelectSingleNode("sd:" + name, names);
                if (value != null)
                    answer.Append("<" + name + ">" + SecurityElement.Escape(value.InnerText) + "</" + name + ">");
            }
            answer.Append("<DOCUMENTO>" + (request == null ? string.Empty : request.LocalName) + "</DOCUMENTO>");
            answer.Append("<ACCION>" + SecurityElement.Escape(action == null ? string.Empty : action.InnerText) + "</ACCION>");
            answer.Append("<ADJUNTOS>" + (dime ? records.Count - 1 : 0) + "</ADJUNTOS>");
            answer.Append("</RESULTADO></SERVICE_DISPATCHER_RESPONSE>");
            byte[] reply = Envelope(answer.ToString());

            if (!dime)
            {
                Reply(context.Response, 200, "text/xml; charset=utf-8", reply);
                return;
            }

            records[0] = new DimeRecord { TypeFormat = DimeMessage.UriTypeFormat, Type = DimeMessage.EnvelopeType, Id = "uuid:" + Guid.NewGuid(), Data = reply };
            var message = new MemoryStream();
            DimeMessage.Write(message, records);
            Reply(context.Response, 200, DimeMessage.ContentType, message.ToArray());
        }

        private static byte[] Envelope(string body)
        {
            return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNamespace + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
        }

        private static void Reply(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
