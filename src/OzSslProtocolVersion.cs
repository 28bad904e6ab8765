namespace Ozeki
{
    /// <summary>
    /// Definition of the OzSslProtocolVersion enum
    /// </summary>
    public enum OzSslProtocolVersion
    {
        /// <summary>
        /// Values are numbered explicitly. Default is zero, so an unset value means Default.
        /// </summary>
        Default = 0,
        Ssl3 = 1,
        Tls10 = 2,
        Tls11 = 3,
        Tls12 = 4,
    }
}
