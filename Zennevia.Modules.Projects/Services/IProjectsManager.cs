/*
 * Tracks open projects by Id and one current project, and saves, closes, or looks up by file name
 * one project or all of them.
 */
using System;
using System.Collections.Generic;
using Zennevia.Modules.Projects.Models;


namespace Zennevia.Modules.Projects.Services
{
    public interface IProjectsManager
    {



        IProject CurrentProject { get; set; }

        Dictionary<Guid, IProject> Projects { get;}

        IProject New();

        void Save();

        void Save(string fileName);

        void Save(IProject project);

        void SaveAll();

        bool IsOpen(string fileName);

        void Close();

        void Close(IProject project);

        void CloseAll();


       

    }
}
