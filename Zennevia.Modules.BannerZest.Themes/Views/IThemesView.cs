/*
 * Lets the themes module give the resolved view its view model.
 */
namespace Zennevia.Modules.BannerZest.Themes.Views
{
    public interface IThemesView
    {
        object DataContext { get; set; }
    }
}
