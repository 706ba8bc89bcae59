using System.Collections.Generic;
using System.ComponentModel;
using Zennevia.Collections;
using Zennevia.IO;
using Zennevia.MediaManager.IO;
using Zennevia.Modules.RendaLin.Projects.Models;
using Zennevia.Modules.Projects.Controllers;
using Zennevia.Modules.Projects.Models;
using Zennevia.Modules.Projects.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using Unity;
using Zennevia.Composite.Infrastructure;
using Zennevia.Modules.RendaLin.Projects.ViewModels;
using Zennevia.Patterns;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Controls;

namespace Zennevia.Modules.RendaLin.Projects.Controllers
{
    public class ProjectsController : Zennevia.Modules.Projects.Controllers.ProjectsController
    {
        /// <summary>
        /// The base controller takes care of registrations, regions and the File menu. This
        /// subclass changes how shell files are converted, opens and saves .mrz documents, starts
        /// documents of a chosen size and adds the windows of this module to the menu.
        /// </summary>
        public ProjectsController(
            IUnityContainer container,
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IProjectsManager projectManager)
            : base(container, regionManager, eventAggregator, projectManager)
        {
            // Registers RendaLinFileConverter for IShellFile at runtime, so every TypeDescriptor
            // lookup for that type in the process uses this converter from now on.
            TypeDescriptor.AddAttributes(typeof(IShellFile), new TypeConverterAttribute(typeof(RendaLinFileConverter)));

            // A size chosen in the create window starts a document of that size once its page is
            // loaded.
            _eventAggregator.GetEvent<NewEvent<Size?>>().Subscribe(size =>
            {
                New();
                var viewModel = ActiveViewModel as ViewModels.ProjectViewModel;
                if (viewModel != null && size.HasValue)
                {
                    viewModel.NewOnReady(size.Value);
                }
            }, true);

            // The media manager's Add puts the chosen files in the active document's library, as a
            // drop outside the slides does.
            _eventAggregator.GetEvent<ActionEvent<IList<IShellFile>>>().Subscribe(message =>
            {
                var project = ActiveViewModel == null ? null : ActiveViewModel.Project as Models.IProject;
                if (message.Type == "Add" && project != null)
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(typeof(IShellFile));
                    foreach (IShellFile shellFile in message.Param)
                    {
                        project.Medias.Add((IMedia)converter.ConvertTo(shellFile, typeof(IMedia)));
                    }
                }
            }, true);

            MenuItemData file = new MenuItemData { Id = "File", Name = "File" };
            file.MenuItems.Add(new MenuItemData { Id = "Create", Name = "New from...", Command = new DelegateCommand(ShowCreateWindow) });
            file.MenuItems.Add(new MenuItemData { Id = "SaveAs", Name = "Save as...", Command = new DelegateCommand(() => Save(true)) });
            file.MenuItems.Add(new MenuItemData { Id = "SaveAsTemplate", Name = "Save as template...", Command = new DelegateCommand(ShowCreateTemplateWindow) });
            file.MenuItems.Add(new MenuItemData { Id = "Export", Name = "Export...", Command = new DelegateCommand(ShowExportWindow) });
            _eventAggregator.GetEvent<MenuActionEvent>().Publish(file);

            var help = new MenuItemData { Id = "Help", Name = "Help" };
            help.MenuItems.Add(new MenuItemData { Id = "About", Name = "About", Command = new DelegateCommand(() =>
                new Zennevia.Modules.RendaLin.AboutWindow { Owner = System.Windows.Application.Current.MainWindow }.ShowDialog()) });
            help.MenuItems.Add(new MenuItemData { Id = "Support", Name = "Support", Command = new DelegateCommand(() =>
                new Zennevia.Support.SupportDialog { Owner = System.Windows.Application.Current.MainWindow }.ShowDialog()) });
            help.MenuItems.Add(new MenuItemData { Id = "CheckUpdates", Name = "Check for updates",
                Command = new DelegateCommand(Zennevia.Deployment.AppDeployment.CheckUpdates) });
            _eventAggregator.GetEvent<MenuActionEvent>().Publish(help);
        }

        private Views.CreateTemplateWindow _createTemplateWindow;
        private Views.ExportView _exportView;

        /// <summary>
        /// Saves the active document in its file; a new document, or a read-only one such as a
        /// template, asks for another file first.
        /// </summary>
        public override void Save()
        {
            var project = ActiveViewModel == null ? null : ActiveViewModel.Project as Models.IProject;
            if (project != null)
            {
                Save(string.IsNullOrEmpty(project.FileName) || project.IsReadOnly);
            }
        }

        private void Save(bool askPath)
        {
            var viewModel = ActiveViewModel as ViewModels.ProjectViewModel;
            if (viewModel == null || viewModel.Project == null)
            {
                return;
            }

            string path = viewModel.Project.FileName;
            if (askPath)
            {
                var dlg = new SaveFileDialog();
                dlg.DefaultExt = ".mrz";
                dlg.Filter = "MotionComposer documents (.mrz)|*.mrz";
                dlg.InitialDirectory = Properties.Settings.Default.SaveOpenDirectory;
                if (dlg.ShowDialog(System.Windows.Application.Current.MainWindow) != true)
                {
                    return;
                }
                path = dlg.FileName;
            }

            try
            {
                viewModel.Save(path);
                Singleton<RecentFileList>.Instance.Add(path);
            }
            catch (IOException ex)
            {
                // A read-only target brings the texts of its message in Data.
                TaskDialog.Show(System.Windows.Application.Current.MainWindow, ex.Data["Title"] as string, ex.Data["Header"] as string, ex.Data["Comment"] as string, ex.Message, null, TaskDialogButton.OK, TaskDialogResult.OK, TaskDialogIcon.Error);
            }
        }

        protected override string AskOpenPath()
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = "MotionComposer documents (.mrz)|*.mrz";
            dlg.InitialDirectory = Properties.Settings.Default.SaveOpenDirectory;
            return dlg.ShowDialog(System.Windows.Application.Current.MainWindow) == true ? dlg.FileName : null;
        }

        protected override void OpenInViewModel(Zennevia.Modules.Projects.ViewModels.IProjectViewModel viewModel, string path)
        {
            ((ViewModels.IProjectViewModel)viewModel).Open(path);
            Singleton<RecentFileList>.Instance.Add(path);
        }

        /// <summary>
        /// The create window: a new document of a chosen size, a recent project or a template.
        /// </summary>
        private void ShowCreateWindow()
        {
            new Views.CreateWindow
            {
                DataContext = _container.Resolve<ICreateWindowViewModel>(),
                Owner = System.Windows.Application.Current.MainWindow
            }.ShowDialog();
        }

        /// <summary>
        /// The template and export windows hide when closed, so one of each serves every document.
        /// </summary>
        private void ShowCreateTemplateWindow()
        {
            if (ActiveViewModel != null)
            {
                if (_createTemplateWindow == null)
                {
                    _createTemplateWindow = new Views.CreateTemplateWindow { Owner = System.Windows.Application.Current.MainWindow };
                }
                _createTemplateWindow.DataContext = ActiveViewModel;
                _createTemplateWindow.Show();
                _createTemplateWindow.Activate();
            }
        }

        private void ShowExportWindow()
        {
            if (ActiveViewModel != null)
            {
                if (_exportView == null)
                {
                    _exportView = new Views.ExportView { Owner = System.Windows.Application.Current.MainWindow };
                }
                _exportView.DataContext = ActiveViewModel;
                _exportView.Show();
                _exportView.Activate();
            }
        }
    }
}
