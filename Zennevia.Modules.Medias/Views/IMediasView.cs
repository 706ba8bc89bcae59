/*
 * Lets callers get or set a medias view's data context through an interface instead of the
 * concrete class.
 */
namespace Zennevia.Modules.Medias.Views
{
    public interface IMediasView
    {
        object DataContext { get; set; }
    }
}
