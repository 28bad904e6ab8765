using System;
using System.Linq;

namespace Ozeki
{
    /// <summary>
    /// Class to handle log messages.
    /// Client classes can subscribe to the OnLogWrite event to receive the log messages.
    /// This class is static class, and is not an instance of the OzLogger object.
    /// </summary>
    public static class OzLogger
    {
        /// <summary>
        /// Default log source.
        /// </summary>
        public static OzLogSource DefaultLogSource = OzLogSource.Create("Program");

        private static readonly char[] _separator = new char[] { '\n' };
        private static readonly char[] _trimChars = new char[] { '\r' };

        /// <summary>
        /// This event is raised when a log message is written.
        /// Repeated identical messages of a log source are merged and passed with their count.
        /// </summary>
        public static event EventHandler<OzLoggerEventArgs> OnLogWrite;

        /// <summary>
        /// Compatibility method - passes a single log message and log source to the hash function or the string function.
        /// </summary>
        /// <param name="logSource"></param>
        /// <param name="level"></param>
        /// <param name="logMessage"></param>
        public static void Log(OzLogSource logSource, LogLevel level, string logMessage)
        {
			// An empty prefix and true for ignorePrefixOnFirstLine mean the text is logged as-is.
			Log(logSource, level, string.Empty, logMessage, true, false);
        }

        /// <summary>
        /// Compatibility method - passes a single log message and log source to the hash function or the string function.
        /// </summary>
        /// <param name="logSources"></param>
        /// <param name="level"></param>
        /// <param name="logMessage"></param>
        public static void Log(OzLogSource[] logSources, LogLevel level, string logMessage)
        {
            // Distinct uses reference equality, so a source listed twice logs once. A null array
            // throws.
            foreach (var logSource in logSources.Distinct())
            {
                Log(logSource, level, string.Empty, logMessage, true, false);
            }
        }

        /// <summary>
        /// Logs the message to each of the given log sources, with all lines preceded by the log prefix.
        /// </summary>
        public static void Log(OzLogSource[] logSources, LogLevel level, string prefix, string logMessage, bool ignorePrefixOnFirstLine = true, bool includeEmptyLines = false)
        {
            foreach (var logSource in logSources.Distinct())
            {
                Log(logSource, level, prefix, logMessage, ignorePrefixOnFirstLine, includeEmptyLines);
            }
        }

        /// pass multi line msges, that doesnt contain sender and timestamp
        public static void Log(OzLogSource logSource, LogLevel level, string prefix, string logMessage, bool ignorePrefixOnFirstLine = true, bool includeEmptyLines = false)
        {
            // Empty text or a null source is dropped silently, before any other work.
            if (String.IsNullOrEmpty(logMessage)) return;
            if (logSource == null) return;

            logMessage = logMessage.Replace('\0', ' ');
            if (!logMessage.Contains("\n"))
            {
                passToSystemLogger(logSource, level, prefix, logMessage, ignorePrefixOnFirstLine, false);
            }
            else
            {
                // Each line becomes its own OzLogMessage and goes through repeat merging
                // separately. Trailing '\r' is removed so CRLF input matches LF input.
                string[] lines = logMessage.Split(_separator);
                string line = string.Empty;
                for (int i = 0; i < lines.Length; i++)
                {
                    line = lines[i].TrimEnd(_trimChars);
                    if (!includeEmptyLines)
                    {
                        if (!(line.Length > 0))
                        {
                            //trim empty lines
                            continue;
                        }
                    }
                    // The prefix is skipped only on index 0. If the first line is empty and
                    // skipped, the next line still gets the prefix. For example, "a\r\n\r\nb" with
                    // prefix "p" logs "a" and then "p b".
                    passToSystemLogger(logSource, level, prefix, line, i == 0 && ignorePrefixOnFirstLine, includeEmptyLines);
                }
            }
        }
        
        /// <summary>
        /// Logs the given message to the given log source.
        /// </summary>
        /// <param name="logMessage"></param>
        /// <param name="logSource"></param>
        public static void Log(OzLogSource logSource, OzLogMessage logMessage)
        {
            // logSource must not be null, because the lock in CallLogWrite would throw. The given
            // message's LogSource is overwritten.
            logMessage.LogSource = logSource;
            CallLogWrite(logSource, logMessage);
        }

        private static void passToSystemLogger(OzLogSource sender, LogLevel level, string prefix, string logMessage, bool ignorePrefixOnFirstLine, bool includeEmptyLines = false)
        {
            OzLogMessage logEntry;

            if (ignorePrefixOnFirstLine)
                logEntry = new OzLogMessage(sender, level, string.Empty, logMessage, includeEmptyLines);
            else
                logEntry = new OzLogMessage(sender, level, prefix, logMessage, includeEmptyLines);

            CallLogWrite(sender, logEntry);
        }

        private static void CallLog(OzLogSource sender, OzLogMessage message)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot cause a null call.
            EventHandler<OzLoggerEventArgs> handler = OnLogWrite;
            if (handler != null)
                handler(sender, new OzLoggerEventArgs(message));
        }

        private static void CallLogWrite(OzLogSource sender, OzLogMessage message)
        {
            // Handlers run while this source's lock is held. A handler that logs to the same
            // source on another thread and waits for it would block.
            lock (sender)
            {
                if (sender.previousMsg != null)
                {
                    // A repeat is held back, not raised. Example: A, A, A, B raises A, then "A (2
                    // times)", then B. The count excludes the first A, which was already raised.
                    if (message.EqualsMessage(sender.previousMsg))
                    {
                        sender._count++;
                        sender.previousMsg = message;
                        return;
                    }
                    else
                    {
                        if (sender._count > 1)
                        {
                            // This changes LogMessage on the stored message object itself. A
                            // handler that kept a reference to it sees the suffix.
                            sender.previousMsg.LogMessage = sender.previousMsg.LogMessage + " (" + sender._count + " times)";
                            CallLog(sender, sender.previousMsg);
                            sender._count = 0;
                            sender.previousMsg = null;
                        }
                        else if (sender._count == 1)
                        {
                            sender._count = 0;
                            // A single held repeat is raised unchanged, with no count suffix.
                            CallLog(sender.previousMsg.LogSource , sender.previousMsg);
                        }
                    }
                }
                sender.previousMsg = message;
                CallLog(sender, message);          
            }
        }

        public static event EventHandler OnReset;

        public static void Reset(OzLogSource logSource)
        {
            // This uses the same lock as CallLogWrite. Held repeats are discarded without being
            // raised.
            lock (logSource)
            {
                logSource.previousMsg = null;
                logSource._count = 0;
            }
            // The event is raised outside the lock.
            CallOnReset(logSource);
        }

        private static void CallOnReset(OzLogSource sender)
        {
            EventHandler handler = OnReset;
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }
    }
}
