namespace Ozeki
{
    /// <summary>
    /// Defines log message levels.
    /// </summary>
    [System.Serializable]
    public enum LogLevel : byte
    {
        /// <summary>
        /// An error message.
        /// </summary>
        Error = 0,
        /// <summary>
        /// A warning message.
        /// </summary>
        Warning,
        /// <summary>
        /// An information message.
        /// </summary>
        Information,
        /// <summary>
        /// A debugging message.
        /// </summary>
        Debug,
        /// <summary>
        /// A trace message.
        /// </summary>
        Trace,
        /// <summary>
        /// Don't log anything.
        /// </summary>
        None
    }
}
