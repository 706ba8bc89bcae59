/*
 * A project document: its file, directory, identity and name, with saving to its own file or a
 * given one, and closing.
 */
using System;


namespace Zennevia.Modules.Projects.Models
{
    public interface IProject
    {
        #region Properties

        string FileName { get; set; }

        string ProjectDirectory { get; set; }
        
        Guid Id { get; set; }


        string Name { get; set; }

        #endregion

        #region Methods

        void Save();
        void Save(string fileName);
        void Close();

        #endregion



    }
}
