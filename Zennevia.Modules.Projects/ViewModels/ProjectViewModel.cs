/*
 * Base document view model. The close command raises Closing and setting IsActive raises
 * ActiveStateChanged; these are the two signals the projects controller listens to.
 */
using System.Windows.Input;
using System;
using Zennevia.Wpf.Commands;
using Zennevia.Modules.Projects.Services;
using Zennevia.Modules.Projects.Models;

namespace Zennevia.Modules.Projects.ViewModels
{

    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class ProjectViewModel : Zennevia.Wpf.MVVM.BaseViewModel, IProjectViewModel
    {
        protected bool _isActive;
        protected IProject _project;
        public virtual IProject Project
        {
            get
            {
                return _project;
            }
            set
            {
                _project = value;
                OnNotifyPropertyChanged(() => Project);
            }
        }


        protected ICommand _closeCommand;
        public ICommand ClosingCommand
        {
            get
            {
                // Created on first read; a value assigned through the setter replaces it.
                if (_closeCommand == null)
                {
                    _closeCommand = new Zennevia.Wpf.Commands.DelegateCommand(Close);
                }
                 return _closeCommand; }
            set { _closeCommand = value; }
        }

        public event EventHandler ActiveStateChanged;
        public event EventHandler Closing;
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // ActiveStateChanged fires on every assignment, even when the value does not
                // change, so setting true on an already active document still reports it. The
                // event is raised before the property-change notification.
                _isActive = value;
                OnActiveStateChanged();
                OnNotifyPropertyChanged(()=>IsActive);
            }
        }

        protected virtual void Close()
        {
            OnClosing();
        }

        protected void OnClosing()
        {
            // Handlers are checked for null first, so raising the event with no subscribers does
            // nothing.
            if (Closing != null)
                Closing(this, new EventArgs());
        }

        protected virtual void OnActiveStateChanged()
        {
            if (ActiveStateChanged != null)
                ActiveStateChanged(this, new EventArgs());
        }
    }
}
