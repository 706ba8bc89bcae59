/*
 * Exposes the audio format and compression of an item as text.
 */
namespace Zennevia.IO
{
    public interface IAudioProperty
    {
        string Format { get; }

        string Compression { get; }
    }
}
