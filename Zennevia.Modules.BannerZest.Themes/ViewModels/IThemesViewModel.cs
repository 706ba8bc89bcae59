using System.Collections.ObjectModel;
using System.Windows.Input;
using Zennevia.BannerZest.ThemesManager;

namespace Zennevia.Modules.BannerZest.Themes.ViewModels
{
    /// <summary>
    /// Themes view model: the themes shown as tiles and the one selected.
    /// </summary>
    public interface IThemesViewModel
    {
        ObservableCollection<ITheme> Themes { get; }
        ITheme SelectedTheme { get; set; }
        ICommand SelectionChangedCommand { get; set; }
        void SelectTheme(ITheme theme);
        void ThemeSelected();
    }
}
