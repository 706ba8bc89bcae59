/*
 * Templates view model with a replaceable observable template collection, a link back to its
 * creation window, and AddTemplate.
 */
using System.Collections.ObjectModel;
using Zennevia.Modules.RendaLin.Projects.Models;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public interface ITemplatesViewModel
    {
        ObservableCollection<Template> Templates { get; set; }
        ICreateWindowViewModel Parent { get; set; }
        void AddTemplate(Template template);
    }
}
