/*
 * Holds the two child view models of the create window and the window-level state they drive. The
 * constructor gives both children a back reference. Either child can then switch the shown pane
 * through Index, or end the dialog by setting NewProjectWindowDialogResult.
 */
using System.ComponentModel;
using Zennevia.Wpf.Events;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    /// <summary>
    /// The create window: the new-project pane (Index 0) and the templates pane (Index 1), both
    /// with this as Parent. The window closes once NewProjectWindowDialogResult is true.
    /// </summary>
    public class CreateWindowViewModel : ICreateWindowViewModel, INotifyPropertyChanged
    {
        private bool? _newProjectWindowDialogResult;
        private int _index;

        public event PropertyChangedEventHandler PropertyChanged;

        public CreateWindowViewModel(INewProjectViewModel newProjectViewModel, ITemplatesViewModel templatesViewModel)
        {
            NewProjectViewModel = newProjectViewModel;
            TemplatesViewModel = templatesViewModel;
            NewProjectViewModel.Parent = this;
            TemplatesViewModel.Parent = this;
        }

        public INewProjectViewModel NewProjectViewModel { get; private set; }

        public ITemplatesViewModel TemplatesViewModel { get; private set; }

        public bool? NewProjectWindowDialogResult
        {
            get { return _newProjectWindowDialogResult; }
            set
            {
                _newProjectWindowDialogResult = value;
                // The setter calls Notify without comparing against the old value, and Index below
                // does the same, so assigning an unchanged value still goes through the
                // notification path.
                PropertyChanged.Notify(() => NewProjectWindowDialogResult);
            }
        }

        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                PropertyChanged.Notify(() => Index);
            }
        }
    }
}
