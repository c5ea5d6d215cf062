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
            return ServiceSettings.GetProxyParameter(Id, parameterId);
        }

        public string GetWebProxyParameter()
        {
            return ServiceSettings.ConnectionProxy;
        }
    }
}
