/*
 * Accepts a server TLS certificate only when the platform reports no policy errors, so any chain
 * or name problem rejects the connection.
 */
using System.Security.Cryptography.X509Certificates;

namespace PasarelaSigno
{
    public class CertificatePolicy
    {
        public static bool ValidateSSLCertificate(object sender,
            X509Certificate certificate,
            X509Chain chain,
            System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
