using System.Net;

namespace Ozeki
{
    /// <summary>
    /// Provides access to the web request executor instance.
    /// </summary>
    public class OzWebRequestExecutor
    {
        private static IOzWebRequestExecutor _instance;
        private static readonly object _sync = new object();

        /// <summary>
        /// Gets an instance of the web requests executor.
        /// </summary>
        public static IOzWebRequestExecutor Instance
        {
            get
            {
                // This is double-checked creation. The unlocked read is a fast path, and the
                // second check under the lock makes sure only one default is built.
                if (_instance != null)
                    return _instance;

                lock (_sync)
                {
                    if (_instance != null)
                        return _instance;

                    _instance = new OzWebRequestExecutorDefault();
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Sets the default value of the WebRequestExecutor.
        /// </summary>
        /// <param name="webRequestExecutor"></param>
        public static void SetInstance(IOzWebRequestExecutor webRequestExecutor)
        {
            // This replaces the executor at any time, without the lock. Setting it before the
            // first read means no default is ever built. Setting null makes the next read create a
            // default.
            _instance = webRequestExecutor;
        }
    }

    internal class OzWebRequestExecutorDefault : IOzWebRequestExecutor
    {
        /// <summary>
        /// Request a resource identified by Uniform Resource Identifier (URI).
        /// </summary>
        /// <param name="request"></param>
        public WebResponse ExecuteRequest(WebRequest request)
        {
            // GetResponse throws WebException for failed requests, and this method passes that
            // exception on to the caller.
            return request.GetResponse();
        }

        /// <summary>
        /// For this web client there is no actions performed.
        /// </summary>
        public void ManageRequestTimeout(WebClientEx client)
        {
        }
    }
}
