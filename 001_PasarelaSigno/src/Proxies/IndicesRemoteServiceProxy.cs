namespace PasarelaSigno.Proxies
{
    /// <summary>
    /// Extends the proxy class, remote services that respect Notariado's interoperability standard.
    /// </summary>
    internal class IndicesRemoteServiceProxy : RemoteServiceProxy
    {
        /// <summary>
        /// Builds a new instance, setting the namespace and the XPaths used to find the CUV and issuer data.
        /// </summary>
        public IndicesRemoteServiceProxy()
        {
            DefaultNamespace = "http://inti.notariado.org/XML";
            NamespacePrefix = "iu";
            CuvXPath = "/iu:IND_UNICO/iu:DATOS/iu:NOTARIO/iu:COD_NOTARIO";
            SenderXPath = "/iu:IND_UNICO/iu:CABECERA/iu:EMISOR";
        }
    }
}
