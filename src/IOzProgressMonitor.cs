namespace Ozeki
{
    /// <summary>
    /// Implemented by object that wants to monitor long running operation. Provides callback hooks to monitor progress of long running operation.
    /// </summary>
    public interface IOzProgressMonitor
    {
        /// <summary>
        /// Invoked when monitored operation is started.
        /// </summary>
        void Started(object stateObject);

        /// <summary>
        /// Invoked when monitored download progress.
        /// </summary>
        /// <param name="percent">Completed percent.</param>
        /// <param name="completedData">Total bytes downloaded or uploaded.</param>
        /// <param name="totalData">Total data size to download or upload.</param>
        /// <param name="stateObject">Some ref object passed to monitored operation to identify it or do other stuff.</param>
        void ProgressUpdated_Download(int percent, long completedData, long totalData, object stateObject);

        /// <summary>
        /// Invoked when monitored operation is completed.
        /// </summary>
        void Completed(object stateObject);

        /// <summary>
        /// Invoked when monitored operation is failed.
        /// </summary>
        void Failed(object stateObject);
    }
}
