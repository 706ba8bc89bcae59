/*
 * Exposes the playing length of an item as a nullable WPF Duration.
 */
using System.Windows;

namespace Zennevia.IO
{
    public interface IMediaProperty
    {
        Duration? Duration { get; }
    }
}
