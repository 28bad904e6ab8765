namespace Ozeki
{
    /// <summary>
    /// Definition of the 'ActionString' delegate.
    /// </summary>
    public delegate string ActionString();
}
