/*
 * Manages several open project documents at once. Each New or Open registers a project with the
 * projects manager, resolves a view model and a view from the container, and adds the view to the
 * Center region. Menu items, Ctrl+N/O/S key bindings and aggregator events all lead to the same
 * New, Open and Save methods. The list of view models and the active view model are kept in step
 * with the manager's CurrentProject through the view models' ActiveStateChanged and Closing
 * events. Closing the last document starts a new empty one.
 */
using System.ComponentModel;
using Zennevia.Wpf.Events;
using Microsoft.Practices.Composite.Regions;
using System.Linq;
using Zennevia.Modules.Projects.ViewModels;
using System;
using Zennevia.Modules.Projects.Views;
using System.Collections.Generic;
using Zennevia.Wpf.Commands;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Unity;
using Zennevia.Modules.Projects.Services;
using Zennevia.Modules.Projects.Models;
using Zennevia.Composite.Infrastructure;
using System.IO;

namespace Zennevia.Modules.Projects.Controllers
{
    public abstract class ProjectsController : IProjectsController, INotifyPropertyChanged
    {

        #region Fields

        protected readonly IUnityContainer _container;
        protected readonly IRegionManager _regionManager;
        protected readonly IEventAggregator _eventAggregator;
        protected IProjectViewModel _activeViewModel;
        protected List<IProjectViewModel> _listVM;
        protected IProjectsManager _projectsManager;


        #endregion


        public ProjectsController(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator, IProjectsManager projectsManager)
        {
            _container = container;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            // The true flag keeps this lambda's subscription strongly referenced; Open below is
            // subscribed with the default reference.
            _eventAggregator.GetEvent<Zennevia.Composite.Infrastructure.NewEvent<object>>().Subscribe(x => New(), true);
            _eventAggregator.GetEvent<Zennevia.Composite.Infrastructure.OpenEvent>().Subscribe(Open);


        
            // The File menu is only described here and published on MenuActionEvent.
            // InputGestureText is display text; the working shortcuts are the key bindings added
            // further down.
            MenuItemData fileMenu = new MenuItemData { Id = "File", Name="File" };

            MenuItemData newItem = new MenuItemData
            {
                Id = "New",
                Name = "New",
                InputGestureText = "Ctrl+N",
                Command = new DelegateCommand(() => { New(); })
            };

            MenuItemData openItem = new MenuItemData
            {
                Id = "Open",
                Name = "Open",
                InputGestureText = "Ctrl+O",
                Command = new DelegateCommand(() => { Open(null); })
            };
           
            MenuItemData saveItem = new MenuItemData
            {
                Id = "Save",
                Name = "Save",
                InputGestureText = "Ctrl+S",
                Command = new DelegateCommand(() => { Save(); })
            };


            fileMenu.MenuItems.Add(newItem);
         
            fileMenu.MenuItems.Add(openItem);
            fileMenu.MenuItems.Add(new MenuItemData(){IsSeparator= true});
            fileMenu.MenuItems.Add(saveItem);


            _eventAggregator.GetEvent<Zennevia.Composite.Infrastructure.MenuActionEvent>().Publish(fileMenu);

                // Shortcuts are bound only if the main window already exists when the controller
                // is built. Otherwise the menu shows the gesture text but no key binding is added
                // here.
                if (Application.Current.MainWindow != null)
                {
                    KeyGesture kg = new KeyGesture(System.Windows.Input.Key.N, System.Windows.Input.ModifierKeys.Control);
                    KeyBinding keyBinding = new KeyBinding(new DelegateCommand(() =>   { New(); }), kg);
                    Application.Current.MainWindow.InputBindings.Add(keyBinding);


                    kg = new KeyGesture(System.Windows.Input.Key.O, System.Windows.Input.ModifierKeys.Control);
                    keyBinding = new KeyBinding(new DelegateCommand(() =>  { Open(null); }), kg);
                    Application.Current.MainWindow.InputBindings.Add(keyBinding);
                    kg = new KeyGesture(System.Windows.Input.Key.S, System.Windows.Input.ModifierKeys.Control);
                    keyBinding = new KeyBinding(new DelegateCommand(() =>   { Save(); }), kg);
                    Application.Current.MainWindow.InputBindings.Add(keyBinding);
                }





            // New, Open and the closing handler rely on these two fields, which are assigned only
            // after the subscriptions, menu and bindings above are in place.
            _listVM = new List<IProjectViewModel>();
            _projectsManager = projectsManager;
        }

        public virtual void Save()
        {
            // Only the active document is saved. With no active view model, or one without a
            // project, nothing happens.
            if (ActiveViewModel != null && ActiveViewModel.Project != null)
            {
                ActiveViewModel.Project.Save();
            }

        }

        public virtual void New()
        {
            var mainRegion = _regionManager.Regions["Center"];
            // The manager resolves and registers the project by Id before the view model is built
            // around it.
            CreateViewModel(_projectsManager.New(), null);
        }

        /// <summary>
        /// Opens the file named by the action, or the file the user picks when there is no action
        /// (File > Open, Ctrl+O) or it asks for a dialog. A file already open is only made active.
        /// </summary>
        public virtual void Open(OpenAction openAction)
        {
            // A null action (menu or Ctrl+O) or an OpenDialog action asks for a path. Any other
            // action must carry the path as its first parameter; a non-string value there becomes
            // null and opens nothing.
            string path = (openAction == null || openAction.Action == OpenActionEnum.OpenDialog)
                ? AskOpenPath()
                : openAction.Params[0] as string;

            // No file named (a start without a document) or a file that is gone: nothing to open.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return;

            // The base manager compares paths as exact strings with each registered project's
            // FileName, so the same file reached through a differently spelled path is not found
            // as open.
            if (_projectsManager.IsOpen(path))
            {
                // Setting IsActive raises ActiveStateChanged, which makes the found view model the
                // ActiveViewModel.
                IProjectViewModel openedViewModel = _listVM.FirstOrDefault(vm => vm.Project != null && vm.Project.FileName == path);
                if (openedViewModel != null)
                    openedViewModel.IsActive = true;
                return;
            }

            IProject project = _projectsManager.New();
            CreateViewModel(project, Path.GetFileName(path));
            // CreateViewModel swallows its exceptions, so this check confirms that the new view
            // model was made and is active before loading. If resolving it failed, the active one
            // still holds another project and nothing is loaded.
            if (ActiveViewModel != null && ActiveViewModel.Project == project)
                OpenInViewModel(ActiveViewModel, path);
        }

        /// <summary>
        /// Asks the user for the file to open; null when none is chosen. The base has no dialog.
        /// </summary>
        protected virtual string AskOpenPath()
        {
            return null;
        }

        /// <summary>
        /// Loads the file into the new document's view model. The base loads nothing.
        /// </summary>
        protected virtual void OpenInViewModel(IProjectViewModel viewModel, string path)
        {
        }

        protected virtual void CreateViewModel(IProject project, string projectName)
        {

            try
            {


                // ActiveViewModel is set before Project is assigned, so its setter first copies
                // whatever project the fresh view model holds, not the new one. The IsActive
                // assignment below runs after the handler is attached, sets ActiveViewModel again
                // and brings CurrentProject up to date.
                var viewModel = _container.Resolve<IProjectViewModel>();
                this.ActiveViewModel = viewModel;
                viewModel.Project = project;
                _listVM.Add(viewModel);

                // These handlers let the controller follow each document's activation and closing.
                viewModel.Closing += new EventHandler(ViewModelClosing);
                viewModel.ActiveStateChanged += new EventHandler(ViewModelActiveStateChanged);



                var view = _container.Resolve<IProjectView>();
                view.DataContext = viewModel;
                var mainRegion = _regionManager.Regions["Center"];
                viewModel.IsActive = true;

                mainRegion.Add(view);
            }
            catch (Exception)
            {
            }
        }


        public virtual IProjectViewModel ActiveViewModel
        {
            get { return _activeViewModel; }
            // Keeps the manager's CurrentProject equal to the active document's project; null
            // clears it.
            set
            {
                _activeViewModel = value;
                if (_activeViewModel != null)
                {

                    _projectsManager.CurrentProject = _activeViewModel.Project;

                }
                else
                {
                    _projectsManager.CurrentProject = null;
                }

                this.PropertyChanged.Notify(() => ActiveViewModel);
            }
        }



        private void ViewModelActiveStateChanged(object sender, EventArgs e)
        {

            IProjectViewModel vm = sender as IProjectViewModel;
            // Only activation changes ActiveViewModel. A view model becoming inactive leaves the
            // last activated one in place.
            if (vm.IsActive)
            {
                ActiveViewModel = vm;

            }
        }


        void ViewModelClosing(object sender, EventArgs e)
        {


            IProjectViewModel closingVm = sender as IProjectViewModel;

            var mainRegion = _regionManager.Regions["Center"];

            // Cast assumes every view in the Center region implements IProjectView; any other view
            // makes it throw.
            var viewItemList = mainRegion.Views.Cast<IProjectView>().Where(v => v.DataContext == closingVm);

            // ToList takes a snapshot, because the lazy query reads mainRegion.Views and removing
            // views while enumerating it would change the collection under the loop.
            foreach (var viewItem in viewItemList.ToList())
            {
                mainRegion.Remove(viewItem);

                // Clearing DataContext detaches the removed view from the closing view model.
                viewItem.DataContext = null;

            }

            // The manager closes and unregisters the project and clears CurrentProject if it was
            // this one. ActiveViewModel is then cleared too, until another document is activated.
            _projectsManager.Close(closingVm.Project);

            _listVM.Remove(closingVm);

            ActiveViewModel = null;

            IDisposable disposableVM = closingVm as IDisposable;
            if (disposableVM != null)
                disposableVM.Dispose();




            closingVm.Closing -= new EventHandler(ViewModelClosing);

            closingVm = null;


            // The most recently added remaining document becomes active. For example, with A, B
            // and C open and B closed, C is activated.
            if (_listVM.Count >= 1)
            {
                _listVM.Last().IsActive = true;
            }

            // With no documents left, a null selection is published and New then creates an empty
            // document, so the region is not left without one.
            if (_listVM.Count == 0)
            {
                _eventAggregator.GetEvent<Zennevia.Composite.Infrastructure.SelectEvent<IProject>>().Publish(null);
            }

            if (_listVM.Count == 0)
                New();
        }







        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
