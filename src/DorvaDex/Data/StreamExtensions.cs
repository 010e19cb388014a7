namespace DorvaDex.Data
{
    /// <summary>
    /// Named by the alias lines of the store controllers and InventoryFilter; nothing is taken from it.
    /// </summary>
    public static class StreamExtensions
    {
    }
}
