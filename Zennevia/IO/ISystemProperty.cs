namespace Zennevia.IO
{
    /// <summary>
    /// The property groups the shell knows of a file.
    /// </summary>
    public interface ISystemProperty
    {
        IImageProperty Image { get; }

        IPhotoProperty Photo { get; }

        IAudioProperty Audio { get; }

        IMediaProperty Media { get; }
    }
}
