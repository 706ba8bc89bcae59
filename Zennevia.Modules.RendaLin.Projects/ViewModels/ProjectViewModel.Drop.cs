/*
 * Handles an image dropped onto the project's page by sending the drop position and the media's
 * library id to a script run in the embedded web browser. The ids the script returns then decide
 * whether an entry in the project's media collection is replaced.
 */
using System;
using Zennevia.Modules.Projects.Models;
using Zennevia.Modules.RendaLin.Projects.Models;
using System.Windows;
using Zennevia.Modules.Projects.ViewModels;
using Microsoft.Practices.Composite.Events;
using Zennevia.MediaManager.IO;
using Zennevia.Wpf.Controls;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.Composite.Presentation.Commands;
using Zennevia.Support;
using Zennevia.Modules.Projects;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Zennevia.MediaManager;
using Zennevia.Modules.WebBrowser.ViewModels;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public partial class ProjectViewModel : Zennevia.Modules.Projects.ViewModels.ProjectViewModel, IProjectViewModel
    {
        #region drag drop asset

        protected void Drop(double x, double y, string imageType, IRendaLinImage media)
        {
            Zennevia.Modules.RendaLin.Projects.Models.MediaCollection<Zennevia.MediaManager.IO.IMedia> assets = ((Zennevia.Modules.RendaLin.Projects.Models.IProject)Project).Medias;
            // The type argument is always the literal "image", and the media is identified by its
            // library id rather than by its path.
            Zennevia.Wpf.Controls.IScript script = new Zennevia.Wpf.Controls.Script { ScriptName = "nDrop", Params = new object[] { x, y, "image", media.LibraryId } };
            WebBrowserViewModel.InvokeScript(script);
            // Result is dynamic, so ComponentId, OldId and NewId are bound at run time, and a
            // missing member throws instead of failing at compile time.
            dynamic result = script.Result;

            #region remove image placeholder
            // A null result or a DBNull component id leaves the collection unchanged.
            if (result != null && !(result.ComponentId is DBNull))
            {
                string componentId = result.ComponentId;
                string oldId = result.OldId;
                string newId = result.NewId;
                // Equal ids, such as old "a" and new "a", need no swap.
                if (oldId != newId)
                {
                    // The entry found by the old id is swapped in place for a new image built from
                    // the dropped media's original file, so it keeps its position in the project's
                    // media collection. An old id not in the collection replaces nothing.
                    int index = assets.IndexOf(assets.GetMedia(result.OldId));
                    if (index > -1)
                        assets[index] = new RendaLinImage(media.OriginalPath);
                }
            }
            #endregion
        }

        #endregion
    }
}
