namespace Ozeki
{
    /// <summary>
    /// Stores event data for progress events. 
    /// </summary>
    public class OzPorgressArgs : System.EventArgs
    {
        /// <summary>
        /// Completed percent of currently executed operation.
        /// </summary>
        public int Percent;

        /// <summary>
        /// Initializes a new instance of the OzPorgressArgs class.
        /// </summary>
        /// <param name="percent">Completed percent of currently executed operation.</param>
        public OzPorgressArgs(int percent)
        {
            // Stored as given, with no range check. Values outside 0 to 100 pass through.
            this.Percent = percent;
        }
    }
}
