/*
 * Export kinds, plus the contract for a creation window that holds new-project and template view
 * models and a dialog result.
 */
namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public enum ExportType
    {
        AveMag,
        Digital,
        Html5
    }

    public interface ICreateWindowViewModel
    {
        INewProjectViewModel NewProjectViewModel { get; }
        bool? NewProjectWindowDialogResult { get; set; }
        ITemplatesViewModel TemplatesViewModel { get; }
        int Index { get; set; }
    }
}
