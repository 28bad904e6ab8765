using System;
using System.Collections.Generic;
using System.Linq;

namespace Ozeki
{
    /// <summary>
    /// Log id and print classes
    /// Class to log ids like:
    /// info (EventLogType.Information),
    /// warning (EventLogType.Warning),
    /// error (EventLogType.Error) and
    /// debug (EventLogType.Trace)
    /// Also has functionality to register/unregister new logids on runtime.
    /// </summary>
    [Serializable]
    public class OzLogSource
    {
        /// <summary>
        /// This one lock guards every access to _registeredSources.
        /// </summary>
        private static readonly object syncLogSourceCreate = new object();
        private static Dictionary<string, OzLogSource> _registeredSources = new Dictionary<string, OzLogSource>();
        public string Name;
        /// <summary>
        /// previousMsg and _count hold OzLogger's repeat-merging state. They are changed only under
        /// lock on this instance.
        /// </summary>
        public OzLogMessage previousMsg = null;
        public int _count = 0;

        private OzLogSource(string logSourceName)
        {
            Name = logSourceName;
        }

        public override string ToString()
        {
            return "Logsource: " + Name;
        }

        /// <summary>
        /// Create a new log source. 
        /// OzLogger.LogWrite(...) with this param is written in console
        /// and log if the new source is passed to OzLogger.AddSource(...)
        ///
        /// if name already exists, old log source will be returned by this call
        /// </summary>
        /// <param name="name">Unique identifier of log source</param>
        /// <returns></returns>
        public static OzLogSource Create(string name)
        {
            lock (syncLogSourceCreate)
            {
                // A null or empty name maps to "DefaultLog", and backslashes map to slashes. Both
                // forms therefore share one source.
                if (String.IsNullOrEmpty(name)) name = "DefaultLog";
                name = name.Replace('\\', '/');

                // An existing name returns the same instance. Reference comparisons such as
                // EqualsMessage and Distinct rely on this.
                if (_registeredSources.ContainsKey(name))
                    return _registeredSources[name];
                
                OzLogSource logSource = new OzLogSource(name);
                _registeredSources.Add(name, logSource);
                return logSource;
            }
        }


        /// <summary>
        /// Checks if logsource of the given name already exists.
        /// If exists, returns the logsource with out param and true is returned.
        /// Otherwise false value is returned and out param is set to null.
        /// </summary>
        /// <param name="name">Name of the logsource to be checked.</param>
        /// <param name="logSource">OUT PARAM : Logsource of the given name. Value is valid only if method returns true.</param>
        /// <returns></returns>
        public static bool Exists(string name, out OzLogSource logSource)
        {
            lock (syncLogSourceCreate)
            {
                logSource = null;
                if (string.IsNullOrEmpty(name))
                    return false;

                // The name is looked up as given, without the normalisation Create applies. A name
                // containing a backslash is never found.
                if (!_registeredSources.ContainsKey(name))
                    return false;

                logSource = _registeredSources[name];
                return true;
            }
        }

        public static string[] List()
        {
            lock (syncLogSourceCreate)
            {
                // Returns a copy, so callers can enumerate it while other threads register
                // sources.
                return _registeredSources.Keys.ToArray();
            }
        }

        /// <summary>
        /// Static fields are initialised in textual order. This line must stay below the lock and
        /// the dictionary, or Create runs before they exist.
        /// </summary>
        public static OzLogSource Default = OzLogSource.Create("Ozeki");

        public static void Unregister(OzLogSource logSource)
        {
            lock (syncLogSourceCreate)
            {
                // The removed instance still works, but a later Create with that name builds a new
                // instance. That new instance is not equal to the old one.
                _registeredSources.Remove(logSource.Name);
            }
        }
    }
}
