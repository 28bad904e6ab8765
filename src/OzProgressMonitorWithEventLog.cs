namespace Ozeki
{
    /// <summary>
    /// Monitors progress of long running operation.
    /// THIS IO PROGRESS MONITORWILL LOG TO OZEKI DEFAULT LOGGER.
    /// </summary>  
    public class OzProgressMonitorWithEventLog : OzProgressMonitor
    {
        /// <summary>
        /// Logsource to log the progress.
        /// </summary>
        private OzLogSource[] _logSource;

        /// <summary>
        /// Prefix to log messages.
        /// </summary>
        private string _logMessagePrefix;

        /// <summary>
        /// Monitors progress of long running operation. Logs progress to given log soruce.
        /// </summary>
        /// <param name="logSource">Log soure passed by log messages.</param>
        /// <param name="logMessagePrefix">Prefix before log messages.</param>        
        public OzProgressMonitorWithEventLog(OzLogSource[] logSource, string logMessagePrefix)
        {
            // The array is stored, not copied. Null entries are skipped later because OzLogger.Log
            // ignores a null source.
            _logSource = logSource;
            _logMessagePrefix = logMessagePrefix;
        }

        /// <summary>
        /// Monitors progress of long running operation. Logs progress to given log soruce.
        /// </summary>
        /// <param name="logSource">Log soure passed by log messages.</param>
        /// <param name="logMessagePrefix">Prefix before log messages.</param>        
        public OzProgressMonitorWithEventLog(OzLogSource logSource, string logMessagePrefix)
        {
            // A null logSource gives a one-element array holding null. Every later log call then
            // does nothing.
            _logSource = new OzLogSource[] { logSource };
            _logMessagePrefix = logMessagePrefix;
        }

        /// <summary>
        /// Invoked when monitored operation is started.
        /// </summary>
        public override void Started(object stateObject)
        {            
            // With prefix "Download", this logs "Download started." at Information level. The base
            // call does nothing, but it keeps any intermediate overrides in the chain.
            OzLogger.Log(_logSource, LogLevel.Information, _logMessagePrefix + " started.");
            
            base.Started(stateObject);
        }

        /// <summary>
        /// Invoked when monitored download operation progresses.
        /// </summary>
        /// <param name="percent">Completed percent.</param>
        /// <param name="completedData">Total bytes downloaded or uploaded.</param>
        /// <param name="totalData">Total data size to download or upload.</param>
        /// <param name="stateObject">Some ref object passed to monitored operation to identify it or do other stuff.</param>
        public override void ProgressUpdated_Download(int percent, long completedData, long totalData, object stateObject)
        {            
            // This logs on every callback. Consecutive identical percentages are merged by
            // OzLogger into one "(n times)" line, such as "Download progress: 50%".
            OzLogger.Log(_logSource, LogLevel.Information, _logMessagePrefix + " progress: " + percent + "%");
            
            base.ProgressUpdated_Download(percent, completedData, totalData, stateObject);
        }
        
        /// <summary>
        /// Invoked when monitored operation is completed.
        /// </summary>
        public override void Completed(object stateObject)
        {            
            OzLogger.Log(_logSource, LogLevel.Information, _logMessagePrefix + " completed.");
            
            base.Completed(stateObject);
        }


        /// <summary>
        /// Invoked when monitored operation is failed.
        /// </summary>
        public override void Failed(object stateObject)
        {
            
            // Failure is logged at Warning level, while the other hooks use Information.
            OzLogger.Log(_logSource, LogLevel.Warning, _logMessagePrefix + " failed.");
            
            base.Failed(stateObject);
        }

    }
}
