using System;
using PasarelaSigno.Documents;
using PasarelaSigno.Log;

namespace PasarelaSigno.Proxies
{
    /// <summary>
    /// Provides the abstraction for all PasarelaSigno proxies, that are the classes related with the external connections PasarelaSigno manages.
    /// </summary>
    internal abstract class Proxy
    {
        private const string ProxyParameterXPath =
            @"/sg:settings/sg:config[@id='{2}']/sg:proxies/sg:proxy[@id='{0}']/sg:parameters/sg:parameter[@name='{1}']";

        public string Id;
        public Settings ServiceSettings;
        public Request Request;
        public Response Response;

        /// <summary>
        /// Builds a new instance of the Proxy class.
        /// </summary>
        protected Proxy()
        {
        }

        /// <summary>
        /// Handles the request and modifies the current Response accordingly to the success or failure of the proxy logic.
        /// </summary>
        protected abstract void ProcessRequest();

        public Response GetResponse()
        {
            Response = new Response();

            if (Request.HasId)
            {
                Response.Id = Request.Id;
            }

            ProcessRequest();

            return Response;
        }

        public string GetProxyParameter(string parameterId)
        {
            string xpath = string.Format(ProxyParameterXPath, Id, parameterId, ServiceSettings.CodigoCatastro);
            var parameter = ServiceSettings.GetNode(xpath);

            if (parameter != null)
                return parameter.InnerText;
            else
                return null;
        }

        public string GetWebProxyParameter()
        {
            return ServiceSettings.ConnectionProxy;
        }
    }
}
