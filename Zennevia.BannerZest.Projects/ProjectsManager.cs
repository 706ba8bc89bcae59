using System;
using System.IO;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Folder of the opened projects, and the end of a project's life.
    /// </summary>
    public static class ProjectsManager
    {
        /// <summary>
        /// Gets the folder the projects are opened into, under the temporary folder (created on
        /// read).
        /// </summary>
        public static string ProjectsDirectory
        {
            get
            {
                string directory = Path.Combine(Project.TempPath, Properties.Settings.Default.ProjectsFolder);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                return directory;
            }
        }

        /// <summary>
        /// Closes the project, deletes its folders and releases it.
        /// </summary>
        /// <param name="project">The project.</param>
        public static void Close(IProject project)
        {
            project.Close();

            Project bnzProject = project as Project;
            if (bnzProject != null)
            {
                bnzProject.Clean();
            }

            IDisposable disposable = project as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
