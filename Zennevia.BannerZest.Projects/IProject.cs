using System;
using System.Collections.Generic;
using Zennevia.MediaManager.IO;
using System.Media;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Zennevia.BannerZest.ThemesManager;
using Zennevia.Collections;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// A banner project: its media, themes, crop settings and publish settings, saved and loaded as
    /// a PList file under the ProjectsKeys names.
    /// </summary>
    public interface IProject : ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when the medias collection has changed.
        /// </summary>
        event EventHandler IsMediasChanged;

        /// <summary>
        /// Gets or sets the ID of the document.
        /// </summary>
        /// <value>
        /// The document ID.
        /// </value>
        string DocumentId { get; set; }

        /// <summary>
        /// Gets the name of the project.
        /// </summary>
        /// <value>
        /// The name of the project.
        /// </value>
        string FileName { get; }

        /// <summary>
        /// Gets project id
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is initialized; otherwise, <c>false</c>.
        /// </value>
        bool IsInitialized { get; set; }

        /// <summary>
        /// the media of the banner
        /// </summary>
        IBnzAudio Audio { get; set; }

        /// <summary>
        /// Gets the medias collection.
        /// </summary>
        /// <value>
        /// The medias.
        /// </value>
        ObservableCollection<IMedia> Medias { get; }

        /// <summary>
        /// Gets the path of the project with the filename.
        /// </summary>
        /// <value>
        /// The project path.
        /// </value>
        string ProjectPath { get; }
        
        /// <summary>
        /// Gets or sets the publish.
        /// </summary>
        /// <value>
        /// The publish.
        /// </value>
        IPublish Publish { get; set; }

        /// <summary>
        /// Gets or sets the selected theme.
        /// </summary>
        /// <value>
        /// The selected theme.
        /// </value>
        ITheme SelectedTheme { get; set; }

        /// <summary>
        /// Gets the themes collection.
        /// </summary>
        /// <value>
        /// The themes.
        /// </value>
        Dictionary<string, ITheme> Themes { get; }

        /// <summary>
        /// Gets the workspace directory of the project.
        /// </summary>
        /// <value>
        /// The workspace.
        /// </value>
        string WorkspaceDirectory { get; }

        /// <summary>
        /// Closes the specified file and clear.
        /// </summary>
        void Close();

        /// <summary>
        /// Converts the specified media.
        /// </summary>
        /// <param name="media">The media.</param>
        /// <param name="size">new height or width</param>
        void ConvertImage(IBnzImage media, int size);

        /// <summary>
        /// Crops the specified media.
        /// </summary>
        /// <param name="media">The media.</param>
        void Crop(IBnzImage media);

        /// <summary>
        /// Crops all medias.
        /// </summary>
        void CropAllMedias();

        /// <summary>
        /// add a audio file to the project. this project will no more contains mp3 inside the plist, but only the path to the media file
        /// </summary>
        /// <param name="audioFilePath"></param>
        /// <param name="fileName"></param>
        void SetAudioFile(string audioFilePath, string fileName);

        /// <summary>
        /// the path of a media in the project
        /// </summary>
        /// <param name="bnzMedia"></param>
        string GetMediaPath(IBnzImage bnzMedia);

        /// <summary>
        /// Inits the crop.
        /// </summary>
        /// <param name="imageWidth">Width of the image.</param>
        /// <param name="imageHeight">Height of the image.</param>
        /// <param name="cropType">Type of the crop.</param>
        void InitCrop(double imageWidth, double imageHeight, int cropType);

        /// <summary>
        /// Initializes the crop settings.
        /// </summary>
        /// <param name="media">The media.</param>
        void InitCropSettings(IBnzImage media);

        /// <summary>
        /// Opens the specified project.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        void Open(string fileName);

        /// <summary>
        /// Saves this instance.
        /// </summary>
        void Save();

        /// <summary>
        /// Saves as specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        void SaveAs(string fileName);

        /// <summary>
        /// Determines whether the medias is changed in the project.
        /// </summary>
        /// <returns></returns>
        bool HasChanged();

        /// <summary>
        /// Saves the PList to file.
        /// </summary>
        PList ToPList();

    }
}
