using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;



namespace Ozeki
{
    /// <summary>
    ///  helper class to setup SSL options
    ///  
    /// SECURITY WARNING!
    /// BECAREFULL WITH "Accept all certificates" feature. Use it with caution. You must know what you are doing.
    /// </summary>
    public class OzServerCertValidation
    {        
        public bool SSLAcceptAllCertificates { get; private set; }

        /// <summary>
        /// helper function to slightly simplify initialize cert validation
        /// OzServerCertValidation.SetServerValidation(request, true);
        /// </summary>
        public static OzServerCertValidation SetServerValidation(HttpWebRequest request, bool acceptallcert)
        {            
            return new OzServerCertValidation(request, acceptallcert);
        }

        private OzServerCertValidation(HttpWebRequest request, bool acceptallcert)
        {
            this.SSLAcceptAllCertificates = acceptallcert;
            // This replaces any callback already set on this request. The request holds the
            // delegate, so the returned object need not be kept.
            request.ServerCertificateValidationCallback = OnValidateCertificate;
        }

        /// <summary>
        /// Called in server certificate validation
        /// </summary>
        private bool OnValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (SSLAcceptAllCertificates) return true;
            // When SSLAcceptAllCertificates is false, a certificate passes only when the platform
            // reports no policy errors.
            if (sslPolicyErrors == SslPolicyErrors.None) return true;                       
            return false;
        }

    }
}
