namespace Ozeki
{
    /// <summary>
    /// Basic class to inherit from for custom log formatters.
    /// </summary>
    public class OzLogFormatter
    {
        /// <summary>
        /// Format() method of OzLogFormatter class is a virtual method which is expected to be used with an OzLogMessage class.
        /// Method takes an OzLogMessage, and returns the value of LogMessagePrefixed of the OzLogMessage class.
        /// In inherited classes this method could provide the OzLogSource, FileName, DateTime, LineNumber, Function, Method, Level, etc.
        /// values.
        /// </summary>
        public virtual string Format(object pdu)
        {
            // For an OzLogMessage this gives its formatted line, which may be null when the
            // message has no named source. A null pdu throws.
            return pdu.ToString();
        }
    }
}
