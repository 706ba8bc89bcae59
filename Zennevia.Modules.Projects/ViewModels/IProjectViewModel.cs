/*
 * A document's view model: its project, a close command, and the events the controller uses to
 * track activation and closing.
 */
using System;
using System.Windows.Input;
using Zennevia.Modules.Projects.Models;

namespace Zennevia.Modules.Projects.ViewModels
{
    public interface IProjectViewModel

    {

        IProject Project { get; set; }

        ICommand ClosingCommand { get; set; }


        event EventHandler ActiveStateChanged;
        event EventHandler Closing;


        bool IsActive { get; set; }


    }
}
