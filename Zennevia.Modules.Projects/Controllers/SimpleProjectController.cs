/*
 * Handles a single document. One view, registered in the Center region under the name MainView, is
 * created on first use and then reused. Each New gives that view a freshly resolved view model and
 * project straight from the container. Save saves whatever Project currently holds, and Exit shuts
 * the WPF application down.
 */
using System.ComponentModel;
using Microsoft.Practices.Composite.Regions;
using System;
using Zennevia.Modules.Projects.Views;
using Unity;
using Microsoft.Practices.Composite.Events;
using Zennevia.Modules.Projects.ViewModels;
using Zennevia.Modules.Projects.Models;
using Zennevia.Composite.Infrastructure;


namespace Zennevia.Modules.Projects.Controllers
{
    public abstract class SimpleProjectController : IProjectsController, INotifyPropertyChanged
    {
        #region 
        protected readonly IUnityContainer _container;
        protected readonly IRegionManager _regionManager;
        protected readonly IEventAggregator _eventAggregator;
        protected IProjectViewModel _viewModel;
        protected IProject _project;
        protected static string _mainViewName = "MainView";
        #endregion

        #region Properties
        public IProjectViewModel ProjectViewModel { get { return _viewModel; } }

        /// <summary>
        /// New sets this to the view model's project. It is publicly settable, so it can point
        /// elsewhere, and Save uses this value.
        /// </summary>
        public IProject Project { get; set; }

        public static string MainViewName { get { return _mainViewName; } }

        #endregion


        public SimpleProjectController(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            _container = container;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            // New is subscribed with a strong reference (the true flag), Open with the default
            // one.
            _eventAggregator.GetEvent<Zennevia.Composite.Infrastructure.NewEvent<object>>().Subscribe(x =>  New(), true);
            _eventAggregator.GetEvent<Zennevia.Composite.Infrastructure.OpenEvent>().Subscribe(Open);


        }


        protected virtual void Exit()
        {
            System.Windows.Application.Current.Shutdown();
        }

        public virtual void Save()
        {
            if (Project != null)
            {

                Project.Save();
            }


        }

        public virtual void New()
        {
            var mainRegion = _regionManager.Regions["Center"];
            // GetView returns null until a view has been added under MainViewName, so the view is
            // created once and reused for every later document.
            var view = (IProjectView)mainRegion.GetView(MainViewName);
            if (view == null)
            {
                view = _container.Resolve<IProjectView>();
                mainRegion.Add(view, MainViewName);
            }

            // The previous view model and project are simply replaced. No Closing handler is
            // attached, and nothing is closed or disposed.
            _viewModel = _container.Resolve<IProjectViewModel>();
            _viewModel.Project = _container.Resolve<IProject>();
            Project = _viewModel.Project;
            _viewModel.IsActive = true;
            view.DataContext = _viewModel;

        }

        public virtual void Open()
        {
           


        }

        void ViewModelClosing(object sender, EventArgs e)
        {

        }

        public virtual void Open(OpenAction openAction)
        {
           
                
               
           
        }



        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
