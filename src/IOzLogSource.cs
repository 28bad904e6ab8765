namespace Ozeki
{
    /// <summary>
    /// Provides access to OzLogSource, some methods and classes can inherit from IOzLogSource to provide application with ability for logging.
    /// </summary>
    public interface IOzLogSource
    {
        /// <summary>
        /// Returns currently used instance OzLogSource object. 
        /// A method can inherit from IOzLogSource and implement LogSource to easily log to the correct defined used component.
        /// </summary>
        OzLogSource LogSource { get; }
    }
}
