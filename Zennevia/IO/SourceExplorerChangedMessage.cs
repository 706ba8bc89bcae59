namespace Zennevia.IO
{
    /// <summary>
    /// The folder chosen in a source explorer, with the source it belongs to.
    /// </summary>
    public class SourceExplorerChangedMessage<TFolder, TSource>
    {
        public TFolder Folder { get; set; }

        public TSource Source { get; set; }
    }
}
