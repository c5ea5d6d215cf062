/*
 * A WSE output filter that rewrites the WS-Addressing Action header of an outgoing SOAP envelope
 * to one fixed URI before it is sent.
 */
using System;
using Microsoft.Web.Services2;
using System.Xml;
namespace PasarelaSigno.Documents
{
    public class SignoOutputFilter: SoapOutputFilter
    {
        #region Constants - XML TAGS
        private const string SecurityName = "Security";
        private const string AddressUri = "http://schemas.xmlsoap.org/ws/2004/03/addressing";
        private const string SecurityUri = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string CustomHeaderEchoAttributeName = "echoText";
        #endregion

        public override void ProcessMessage(SoapEnvelope envelope) 
        {
            // Retrieve the envelope header.
            XmlElement header = envelope.Header;
            // Only Action elements in the 2004/03 addressing namespace are matched, so an Action
            // header in another namespace is left as it is.
            XmlNodeList actions = header.GetElementsByTagName("Action", AddressUri);

            // With zero or several matching elements, nothing is changed.
            if (actions.Count == 1)
            {
                // The new URI is written to the first child node, which is the text node when the
                // element holds only its URI.
                actions[0].FirstChild.Value = "http://gateway.example/XML/process";
            }
        }
    }
}
