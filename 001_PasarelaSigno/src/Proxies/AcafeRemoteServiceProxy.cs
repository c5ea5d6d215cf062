namespace PasarelaSigno.Proxies
{
    /// <summary>
    /// Extends the proxy class, remote services that respect Notariado's interoperability standard.
    /// </summary>
    internal class AcafeRemoteServiceProxy : RemoteServiceProxy
    {
        /// <summary>
        /// Builds a new instance, setting the namespace and the XPaths used to find the CUV and issuer data.
        /// </summary>
        public AcafeRemoteServiceProxy()
        {
            DefaultNamespace = "http://inti.notariado.org/XML/GEP";
            NamespacePrefix = "GEP";
            CuvXPath = "/GEP:INSERCION_PODERES/GEP:DOCUMENTOS/GEP:ASENTADOR/GEP:NOTARIO/GEP:CODIGO";
            SenderXPath = "/GEP:INSERCION_PODERES/GEP:DOCUMENTOS/GEP:ASENTADOR/GEP:NOTARIA/GEP:CODIGO";
        }
    }
}
