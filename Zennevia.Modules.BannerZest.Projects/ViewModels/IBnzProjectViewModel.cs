/*
 * Contract for a project document's view model. It covers its project, name, selected media and
 * crop state, and operations that add shell files, change audio, theme and settings, and save. It
 * extends the web browser view model contract, reports property changes and can be disposed, so
 * its owner frees it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Zennevia.Collections;
using Zennevia.IO;
using Zennevia.BannerZest.ThemesManager;
using Zennevia.Modules.WebBrowser.ViewModels;
using Zennevia.Wpf.Drawing.Cropping;
using Zennevia.BannerZest.Projects;
using Microsoft.Practices.Unity.InterceptionExtension;


namespace Zennevia.Modules.BannerZest.Projects.ViewModels
{
    public interface IBnzProjectViewModel : IWebBrowserViewModel, INotifyPropertyChanged, IDisposable
    {
        event EventHandler Closing;

        bool PreviewSelected {
            get; set;
        }

        bool IsActive {
            get; set;
        }

        CropAction CropAction {
            get; set;
        }

        bool IsCropModeActivated {
            get; set;
        }

        IProject Project {
            get; set;
        }

        IBnzImage SelectedMedia {
            get; set;
        }

        string ProjectName {
            get; set;
        }

        void Add(IList<IShellFile> files);

        void ChangeAudio(string audioFilePath);

        void ChangeSelectedMedia(IBnzImage media);

        void ChangeSettings(List<Zennevia.Collections.Tuple<string, object>> settings);

        void ChangeTheme(ITheme theme);

        /// <summary>
        /// Asks to save a changed project, then raises Closing; false when the user cancels.
        /// </summary>
        bool Close();

        /// <summary>
        /// Tag marks SaveProject for Unity interception policies that match the tag "Log"; with no
        /// such policy configured it has no effect.
        /// </summary>
        [Tag("Log")]
        void SaveProject();

        void SaveProjectAs();
    }
}
