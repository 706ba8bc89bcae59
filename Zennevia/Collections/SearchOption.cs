namespace Zennevia.Collections
{
    /// <summary>
    /// How deep a tree walk goes: NONE stops at the direct children, All takes every level.
    /// </summary>
    public enum SearchOption
    {
        NONE = 0,
        All
    }
}
