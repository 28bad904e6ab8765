namespace Ozeki
{
    /// <summary>
    /// Derived class of OzLogFormatter for basic log output formatting.
    /// </summary>
    public class OzLogFormatter_PlainText : OzLogFormatter
    {
        /// <summary>
        /// Format() method of OzLogFormatter_PlainText class is a basic virtual method which is expected to be used with an OzLogMessage class.
        /// Method takes an OzLogMessage object parameter, and returns the value of LogMessagePrefixed of the OzLogMessage class.
        /// For example, in the following log display "Example prog: " is the prefix, and "This is a log line" is the whole of the log message:
        /// "Example prog: This is a log line"
        /// The function is used for formatting log messages and printing them to the console output window.
        /// </summary>
        public override string Format(object pdu)
        {
            // Behaves the same as the base class. Any object is accepted, and its ToString result
            // is returned unchanged, including null from an OzLogMessage without a named source.
            return pdu.ToString();
        }
    }
}
