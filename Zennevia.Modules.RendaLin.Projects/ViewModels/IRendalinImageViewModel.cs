/*
 * Internal contract for view models that hold one settable IRendaLinImage.
 */
using Zennevia.Modules.RendaLin.Projects.Models;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    internal interface IRendalinImageViewModel
    {
        IRendaLinImage Image { get; set; }
    }
}
