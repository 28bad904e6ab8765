namespace Ozeki
{
    /// <summary>
    /// Supported HTTP request methods (GET/POST/PUT/DELETE).
    /// </summary>
    public enum HTTPRequestMethod : byte
    {
        /// <summary>
        /// Backed by a byte; GET is zero, so an unset value means GET.
        /// </summary>
        GET = 0,
        POST,
        PUT,
        DELETE
    }
}
