namespace Zennevia.Collections
{
    /// <summary>
    /// Order of a tree walk: NONE gives the children as they are, Level level by level, TopDown
    /// depth first.
    /// </summary>
    public enum PassThrough
    {
        NONE = 0,
        Level,
        TopDown
    }
}
