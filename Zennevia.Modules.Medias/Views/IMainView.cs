/*
 * Lets the module set the media panel's data context without depending on the concrete panel type.
 */
namespace Zennevia.Modules.Medias.Views
{
    public interface IMainView
    {
        // ViewModel
        object DataContext
        {
            get;
            set;
        }

    }
}
