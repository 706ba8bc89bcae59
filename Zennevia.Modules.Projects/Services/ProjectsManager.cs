/*
 * Keeps every open project in a dictionary keyed by Id, plus one current project, and forwards
 * save and close requests to the projects themselves. New resolves and registers a project. Close
 * removes it and clears CurrentProject when it was current. The parameterless Save, Save(fileName)
 * and Close act on CurrentProject and require it to be set.
 */
using System;
using System.Linq;
using Unity;
using System.Collections.Generic;
using Zennevia.Modules.Projects.Models;


namespace Zennevia.Modules.Projects.Services
{

    public abstract class ProjectsManager : IProjectsManager
    {
        #region Fields

        protected IUnityContainer _container;
        protected Dictionary<Guid, IProject> _projectsList;
        protected IProject _currentProject;

        #endregion
        
        #region Constructors


        public ProjectsManager(IUnityContainer container)
        {
            _container = container;
        }




        #endregion

        #region IProjectsManager Members
        public virtual IProject New()
        {
            IProject project = _container.Resolve<IProject>();
            // Dictionary.Add throws ArgumentException if a resolved project reports an Id that is
            // already registered.
            Projects.Add(project.Id, project);

            return project;
        }

        public virtual void Save()
        {
            CurrentProject.Save();
        }

        public virtual void Save(IProject project)
        {
            // Null or unregistered projects are ignored. The instance saved is the one stored
            // under that Id.
            if (project != null && Projects.ContainsKey(project.Id))
            {
                Projects[project.Id].Save();
            }
        }

        public virtual void Save(string fileName)
        {
            CurrentProject.Save(fileName);
        }

        public virtual void SaveAll()
        {
            foreach (IProject item in Projects.Values)
            {
                item.Save();
            }

        }

        public virtual void CloseAll()
        {
            foreach (IProject item in Projects.Values)
            {
                // Every project is closed before the dictionary is emptied. Clear runs after the
                // loop because changing the dictionary while enumerating its Values would throw.
                item.Close();
            }
            Projects.Clear();
            CurrentProject = null;
        }

        public virtual void Close()
        {
            // Removal uses CurrentProject.Id, so it must happen before CurrentProject is cleared.
            CurrentProject.Close();
            Projects.Remove(CurrentProject.Id);
            CurrentProject = null;
        }

        public virtual void Close(IProject project)
        {
            if (project != null && Projects.ContainsKey(project.Id))
            {
                Projects[project.Id].Close();
                Projects.Remove(project.Id);
                if (CurrentProject != null && CurrentProject.Id == project.Id)
                {
                    CurrentProject = null;
                }
            }
        }

        public IProject CurrentProject {
            get
            {
                return _currentProject;
            }
            set
            {
                _currentProject = value;
            }
        }
        /// <summary>
        /// Created lazily on first access, so Projects is never null.
        /// </summary>
        public Dictionary<Guid, IProject> Projects { get {

            if(_projectsList == null)
            {
                _projectsList = new Dictionary<Guid,IProject>();
            }
            return _projectsList;
        }}


        public virtual bool IsOpen(string fileName)
        {
            bool isAlreadyOpened = false;
            // Exact string comparison with each project's FileName; Count walks all the matches.
            var res = (from project in Projects.Values
                      where project.FileName == fileName
                      select project);
            if(res.Count()>0)
            {
                isAlreadyOpened = true;
            }

            return isAlreadyOpened;
        }

        #endregion
    }
}
