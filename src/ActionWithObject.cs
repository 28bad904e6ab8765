namespace Ozeki
{
    /// <summary>
    /// Definition of the 'ActionWithObject' delegate.
    /// </summary>
    public delegate void ActionWithObject(object Obj);
}
