namespace Ozeki
{
    /// <summary>
    /// EventArgs class provided for OzLogger.OnLogWrite callbacks
    /// </summary>
    public class OzLoggerEventArgs : System.EventArgs
    {
        
        /// <summary>
        /// Initializes a new instance of the OzLoggerEventArgs class.
        /// </summary>
        /// <param name="logMessage">
        /// Log message line in hierarchical format.
        /// See OzLogMessage for details.
        /// </param>
        public OzLoggerEventArgs(OzLogMessage logMessage)
        {
            // The setter is private, so handlers cannot replace the message. Its public fields
            // stay writable and are shared with other handlers.
            this.LogMessage = logMessage;
        }
        
        /// <summary>
        /// Log message line in hierarchical format.
        /// </summary>
        public OzLogMessage LogMessage { get; private set; }
    }
}
