using System.Net;

namespace Ozeki
{
    /// <summary>
    /// Provides methods to set web requests executor.
    /// </summary>
    public interface IOzWebRequestExecutor
    {
        /// <summary>
        /// Request a resource identified by Uniform Resource Identifier (URI).
        /// </summary>
        /// <param name="request"></param>
        System.Net.WebResponse ExecuteRequest(WebRequest request);

        /// <summary>
        /// Implemented by managed timeout on work executor level.
        /// </summary>
        void ManageRequestTimeout(WebClientEx client);
    }
}
