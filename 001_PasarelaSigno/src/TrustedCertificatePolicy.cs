/*
 * Implements the older ServicePointManager certificate policy, accepting a server certificate only
 * when the reported problem code is zero.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace PasarelaSigno
{
    public class TrustedCertificatePolicy : ICertificatePolicy
    {
        #region ICertificatePolicy Members

        public bool CheckValidationResult(ServicePoint sp,
            X509Certificate certificate, WebRequest request, int problem)
        {
            return problem == 0;
        }
        #endregion
    }

}
