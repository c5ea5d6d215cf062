/*
 * Tells System.Net to accept a server certificate only when the reported problem code is zero, and
 * to reject it for any nonzero code.
 */
namespace PasarelaSigno
{
    public class trustedCertificatePolicy : System.Net.ICertificatePolicy
    {
        public trustedCertificatePolicy()
        {
        }

        public bool CheckValidationResult(System.Net.ServicePoint sp, 
                                              System.Security.Cryptography.X509Certificates.X509Certificate certificate, 
                                              System.Net.WebRequest request, int problem)
        {
            return problem == 0;
        }
    }

}
