namespace Ozeki
{
    /// <summary>
    /// Provides callback hooks to monitor progress of long running operation.
    /// </summary>
    public class OzProgressMonitor : IOzProgressMonitor
    {
        /// <summary>
        /// Invoked when monitored operation is started.
        /// </summary>
        public virtual void Started(object stateObject)
        { }
        /// <summary>
        /// Invoked when monitored download operation progresses.
        /// </summary>
        /// <param name="percent">Completed percent.</param>
        /// <param name="completedData">Total bytes downloaded or uploaded.</param>
        /// <param name="totalData">Total data size to download or upload.</param>
        /// <param name="stateObject">Some ref object passed to monitored operation to identify it or do other stuff.</param>
        public virtual void ProgressUpdated_Download(int percent, long completedData, long totalData, object stateObject)
        { }
        /// <summary>
        /// Invoked when monitored operation is completed.
        /// </summary>
        public virtual void Completed(object stateObject)
        { }
        /// <summary>
        /// Invoked when monitored operation is failed.
        /// </summary>
        public virtual void Failed(object stateObject)
        { }

    }
}
