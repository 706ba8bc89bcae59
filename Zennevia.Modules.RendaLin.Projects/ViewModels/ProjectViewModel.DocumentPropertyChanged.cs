/*
 * Copies state reported by the document (grouping and undo/redo availability, and selection size)
 * into view-model properties, picked by a property name with the new value in res.val. When a
 * tracked value actually changes, it asks WPF's CommandManager to re-check which commands can run,
 * so bound controls refresh.
 */
using Zennevia.Modules.Projects;
using Microsoft.Practices.Composite.Events;
using System;
using System.Windows.Input;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public partial class ProjectViewModel : Modules.Projects.ViewModels.ProjectViewModel, IProjectViewModel, Modules.Projects.ViewModels.IProjectViewModel
    {
        public void DocumentPropertyChanged(string property, dynamic res)
        {
            // Set only when a value differs, so a repeated notification of the same value triggers
            // no requery.
            bool bShouldRequery = false;
            // Because res is dynamic, a missing val member or a failed cast throws at runtime and
            // lands in the empty catch below; a cast failing after the flag is set still leads to
            // the requery.
            try
            {

                // Property names other than the five checked below are ignored.
                if (res != null && res.val != null)
                {
                    if (property == "canGroup")
                    {
                        // The comparison is bound at runtime against whatever type val holds.
                        if (CanGroup != res.val)
                        {
                            //handle canGroup change
                            bShouldRequery = true;
                            CanGroup = (bool)res.val;
                        }
                    }
                    else if (property == "canUngroup")
                    {
                        if (CanUnGroup != res.val)
                        {
                            //handle canUngroup change
                            bShouldRequery = true;
                            CanUnGroup = (bool)res.val;
                        }
                    }
                    else if (property == "canUndo")
                    {
                        if (CanUndo != res.val)
                        {
                            //handle canUndo change
                            bShouldRequery = true;
                            CanUndo = (bool)res.val;
                        }
                    }
                    else if (property == "canRedo")
                    {
                        if (CanRedo != res.val)
                        {
                            //handle canRedo change
                            bShouldRequery = true;
                            CanRedo = (bool)res.val;
                        }
                    }
                    else if (property == "selectionSize")
                    {
                        if (SelectionSize != res.val)
                        {
                            //handle selectionSize change
                            bShouldRequery = true;
                            SelectionSize = (int)res.val;
                        }
                    }
                }
            }
            catch (Exception) { }

            if (bShouldRequery)
            {
                // Raises RequerySuggested, so command bindings re-query CanExecute against the
                // updated values.
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
