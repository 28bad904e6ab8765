using System;
using System.Text;

namespace Ozeki
{
    /// <summary>
    /// Log message with separate fields for log timestamp, sender, log level, and log string.
    /// </summary>
    public class OzLogMessage
    {
        /// <summary>
        /// String format of the time stamp.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// Contains the date and time as a string.
        /// </summary>
        public string TimeStamp;

        /// <summary>
        /// LogLevel contains the byte value and logging output string of the LogLevel.
        /// Severity levels: 
        /// - Error - contains the integer value "0", and indicates error messages. 
        /// - Warning - contains the integer value "1", and indicates warnings. 
        /// - Information - contains integer value "2", and it is used for indicating informational messages. 
        /// - Debug - contains the integer value "3", and it is for debug messages. 
        /// - Trace - contains the integer value "4", and can be used for trace message printing.
        /// - None - contains the integer value "5". 
        /// This is used internally and is not displayed.
        /// </summary>
        public LogLevel LogLevel;

        /// <summary>
        /// LogSource contains the sender / source of the log message. 
        /// </summary>
        public OzLogSource LogSource;

        /// <summary>
        /// Contains the log message as a string. For example: "This is a log message".
        /// </summary>
        public string LogMessage;

        /// <summary>
        /// Contains a special log message string. For example: "Example prog: This is a special log message". 
        /// It uses the prefixing rule, and the prefix can be set using the log source's method 
        /// when the log file is written.
        /// </summary>
        public string LogMessagePrefixed;

        /// <summary>
        /// Contains the prefix of the log message.
        /// </summary>
        public string LogPrefix;

        /// <summary>
        /// Initializes a new instance of the OzLogMessage class.
        /// </summary>
        public OzLogMessage()
        { }

        /// <summary>
        /// Initializes a new instance of the OzLogMessage class.
        /// </summary>
        /// <param name="level">Log message severity level.</param>
        /// <param name="logMsg">Text of the log message.</param>
        public OzLogMessage(LogLevel level, string logMsg)
            : this(null, level, string.Empty, logMsg, false)
        { }

        /// <summary>
        /// Initializes a new instance of the OzLogMessage class.
        /// </summary>
        /// <param name="sender">Sender of the logs.</param>
        /// <param name="level">Log message severity level.</param>
        /// <param name="prefix">Prepended string to log message.</param>
        /// <param name="logMsg">Text of the log message.</param>
        /// <param name="includeEmptyLines">Showing empty lines </param>
        public OzLogMessage(OzLogSource sender, LogLevel level, string prefix, string logMsg, bool includeEmptyLines = false)
        {            
            // Each message is stamped when it is created, not when it is written. Equals compares
            // this string, but EqualsMessage ignores it.
            this.TimeStamp = OzDateTime.Now.ToString(OzLogMessage.DateFormat);
            this.LogSource = sender;
            this.LogLevel = level;
            this.LogPrefix = prefix;
            // logMsg must not be null, or Replace throws. NUL characters become spaces so they
            // cannot cut the text short in later output.
            this.LogMessage = logMsg.Replace('\0', ' ');

            // Without a prefix, LogMessagePrefixed stays null and ToString formats LogMessage
            // instead.
            if (string.IsNullOrEmpty(prefix))
                return;

            StringBuilder multipleLog = new StringBuilder();

            // The split prefers "\r\n", then "\n", and falls back to "\r". A message with none of
            // these stays one line.
            string separator = "\r";

            if (this.LogMessage.Contains("\r\n"))
            {
                separator = "\r\n";
            }
            else if (this.LogMessage.Contains("\n"))
            {
                separator = "\n";
            }

            string[] lines = this.LogMessage.Split(new string[] { separator }, StringSplitOptions.None);

            // A blank last line is dropped unless includeEmptyLines is set, so "x\n" gives one
            // line, not two. Blank lines elsewhere are kept.
            for (int i = 0; i < lines.Length; i++)
            {
                //remove if there is an extra line in the file
                if (i == lines.Length - 1 && !includeEmptyLines && lines[i].Trim() == string.Empty)
                    continue;

                logLine(multipleLog, lines[i]);
            }

            // AppendLine leaves a trailing newline, which is trimmed here. If the source has no
            // name, every formatted line is null, and the result is an empty string.
            this.LogMessagePrefixed = multipleLog.ToString().TrimEnd(new char[] { '\r', '\n' });
        }
        
        /// <summary>
        /// Every line gets its own full header. For example, source "My App", prefix "p" and
        /// message "a\nb" give "&lt;ts&gt; INFO My_App: p a" and "&lt;ts&gt; INFO My_App: p b".
        /// </summary>
        private void logLine(StringBuilder logEntry, string ln)
        {
            StringBuilder line = new StringBuilder();
            line.Append(this.LogPrefix);
            line.Append(" ");
            line.Append(ln);
            logEntry.AppendLine(this.ToFormatedLogLine(line.ToString()));
        }

        private string ToFormatedLogLine(string msg)
        {
            // We need a LogSource at this point to format the line, so return null if its not present
            if (this.LogSource == null || this.LogSource.Name == null)
                return null;

            StringBuilder logLine = new StringBuilder();
            logLine.Append(this.TimeStamp);
            logLine.Append(" ");
            logLine.Append(this.LogLevelToString());
            logLine.Append(" ");
            // Spaces become underscores so the name stays one token for Parse, which turns
            // underscores back into spaces. A name that already contains "_" therefore comes back
            // with a space.
            logLine.Append(this.LogSource.Name.Replace(" ", "_"));
            logLine.Append(": ");
            logLine.Append(msg);

            return logLine.ToString();
        }       

        /// <summary>
        /// Returns a string representation of the current LogLevel.
        /// </summary>
        /// <returns></returns>
        public string LogLevelToString()
        {
            switch (this.LogLevel)
            {
                case LogLevel.Information: return "INFO";
                case LogLevel.Warning: return "WARN";
                case LogLevel.Error: return "ERRO";
                case LogLevel.Trace: return "TRAC";
                // Debug and None both map to "DEBU", so Parse reads None back as Debug.
                default: return "DEBU";
            }
        }
        
        /// <summary>
        /// Returns a formatted and padded log message with date, time, log level, and prefix.
        /// For example:
        /// 2016-08-09 12:17:04.741 INFO FirstProg: This is an example OzLog message.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Messages created with a prefix return their prefixed form.
            if (!string.IsNullOrEmpty(this.LogPrefix)) return this.LogMessagePrefixed;

            // Otherwise return the correctly formatted line
            return this.ToFormatedLogLine(this.LogMessage);
        }

        /// <summary>
        /// Method to parse log lines that are from the OzLogger system
        /// Returns null if cannot be parsed 
        /// </summary>
        /// <param name="logLine"></param>
        /// <returns></returns>
        public OzLogMessage Parse(string logLine)
        {
            // Parse fills in this instance and returns it, rather than a new object. A failed
            // parse may leave some fields already overwritten.
            try
            {
                // Only an empty string is rejected here. Any other malformed input throws below
                // and ends in the catch.
                if (logLine.Length < 1)
                    return null; //proper logLines cannot be shorter then this.

                // This is the position of the second space, which ends the date-and-time part. For
                // the example in ToString, it is 23.
                int index = logLine.IndexOf(' ', logLine.IndexOf(' ') + 1);

                this.TimeStamp = OzCommonStrings.ChopFront(ref logLine, index);
                OzCommonStrings.ChopFront(ref logLine, 1); //remove 1 character (space)
                string cutOut = OzCommonStrings.Splithead(' ', ref logLine);

                switch (cutOut)
                {
                    case "DEBU": this.LogLevel = LogLevel.Debug; break;
                    case "WARN": this.LogLevel = LogLevel.Warning; break;
                    case "ERRO": this.LogLevel = LogLevel.Error; break;
                    case "INFO": this.LogLevel = LogLevel.Information; break;
                    case "TRAC": this.LogLevel = LogLevel.Trace; break;
                    default: return null;
                }

                // A line without ": " after the level has no sender, so it falls through to null.
                if (logLine.Contains(": "))
                {
                    string sender = OzCommonStrings.Splithead(": ", ref logLine);

                    if (string.IsNullOrEmpty(sender))
                        return null;

                    sender = sender.Replace("_", " ");

                    // If no known type, create one.
                    this.LogSource = OzLogSource.Create(sender);

                    this.LogMessage = logLine;
                    return this;
                }
            }
            catch
            {
                // this conversion was unsuccessful
            }

            return null;
        }

        public bool EqualsMessage(OzLogMessage obj)
        {
            // The timestamp is ignored here, so repeats sent at different times still count as
            // equal for merging. LogSource is compared by reference.
            return this.LogLevel == obj.LogLevel && this.LogMessage == obj.LogMessage && this.LogSource == obj.LogSource;
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            OzLogMessage logMsg = obj as OzLogMessage;
            if (logMsg == null)
            {
                return false;
            }
            // Unlike EqualsMessage, this also requires the same timestamp string.
            return this.EqualsMessage(logMsg) && this.TimeStamp == logMsg.TimeStamp;
        }
    }
}
