/*
 * Backs the toolbar with three lazily created collections of tool actions, filled from
 * ToolActionEvent messages according to each action's position. When the application is network
 * deployed, ClickOnce update events also feed its progress properties. Deployment progress arrives
 * off the UI thread, so the handler marshals it through the dispatcher captured at construction
 * before it updates Progress, Maximum, StateText and ProgressText. Each property setter raises
 * PropertyChanged so that bound views refresh.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Deployment.Application;
using System.Text;
using System.Windows.Threading;
using Zennevia.Composite.Infrastructure;
using Zennevia.IO;
using Zennevia.Modules.ToolBar.Properties;
using Zennevia.Wpf.Events;
using Microsoft.Practices.Composite.Events;

namespace Zennevia.Modules.ToolBar.ViewModels
{
    public class ToolBarViewModel : IToolBarViewModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly IEventAggregator _eventAggregator;
        private double _progress;
        private string _progressText;
        private double _maximum;
        private bool _updateInProgress;
        private string _stateText;
        private ObservableCollection<object> _leftTools;
        private ObservableCollection<object> _centerTools;
        private ObservableCollection<object> _rightTools;
        /// <summary>
        /// Dispatcher of the thread that constructs the view model; deployment progress updates are
        /// invoked on it.
        /// </summary>
        private Dispatcher _dispatcher;

        public ToolBarViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            // Deployment events exist only for network-deployed applications; otherwise no
            // handlers are attached and the progress properties keep their defaults.
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                ApplicationDeployment.CurrentDeployment.UpdateProgressChanged += CurrentDeployment_UpdateProgressChanged;
                ApplicationDeployment.CurrentDeployment.UpdateCompleted += CurrentDeployment_UpdateCompleted;
            }
            _dispatcher = Dispatcher.CurrentDispatcher;

            _eventAggregator.GetEvent<ToolActionEvent>().Subscribe(OnToolActionEvent);


        }

        /// <summary>
        /// Routes a published tool action into the collection matching its position; a null action
        /// is ignored, and a position other than Left, Center or Right is dropped.
        /// </summary>
        protected void OnToolActionEvent(ToolAction toolAction)
        {
            if (toolAction == null)
                return;

            switch (toolAction.Position)
            {
                case ToolPosition.Center:
                    CenterTools.Add(toolAction);
                    break;
                case ToolPosition.Right:
                    RightTools.Add(toolAction);
                    break;
                case ToolPosition.Left:
                    LeftTools.Add(toolAction);
                    break;
            }

        }



        /// <summary>
        /// Created on first access and never replaced afterwards, so bindings and later additions
        /// always see the same instance.
        /// </summary>
        public ObservableCollection<object> LeftTools
        {
            get
            {
                if (_leftTools == null)
                {
                    _leftTools = new ObservableCollection<object>();               
                }

                return _leftTools;
            }
        }

        public ObservableCollection<object> CenterTools
        {
            get
            {
                if (_centerTools == null)
                {
                    _centerTools = new ObservableCollection<object>();
                }

                return _centerTools;
            }
        }

        public ObservableCollection<object> RightTools
        {
            get
            {
                if (_rightTools == null)
                {
                    _rightTools = new ObservableCollection<object>();

                }

                return _rightTools;
            }
        }






        /// <summary>
        /// Clears the in-progress flag when the update finishes, whatever its outcome, since the
        /// event arguments are not inspected.
        /// </summary>
        private void CurrentDeployment_UpdateCompleted(object sender, AsyncCompletedEventArgs e)
        {
            UpdateInProgress = false;
        }

        private void CurrentDeployment_UpdateProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
        {
            // Invoke blocks until the lambda has run on the captured dispatcher, so every bound
            // property changes on that thread.
            _dispatcher.Invoke(
                new Action(
                    () =>
                    {
                        UpdateInProgress = true;
                        // Fixed at 100 so the raw percentage in Progress fills the bar directly,
                        // e.g. 40 shows as 40 of 100.
                        Maximum = 100;
                        Progress = e.ProgressPercentage;
                        // The deployment state's enum name is the resource key, e.g.
                        // DownloadingApplicationFiles looks up a resource of that exact name.
                        StateText = Resources.ResourceManager.GetString(Enum.GetName(typeof(DeploymentProgressState), e.State));
                        // Below 100 percent the text shows bytes done over total bytes, both
                        // formatted by Util.FormatBytes; at 100 it switches to the Installation
                        // resource.
                        if (e.ProgressPercentage < 100)
                        {
                            ProgressText = Util.FormatBytes(e.BytesCompleted) + @" / " + Util.FormatBytes(e.BytesTotal);
                        }
                        else
                        {
                            ProgressText = Resources.Installation;
                        }
                    })
                );
        }

        /// <summary>
        /// The setter raises PropertyChanged through the Notify helper even when the value is
        /// unchanged.
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                PropertyChanged.Notify(() => Progress);
            }
        }

        public string StateText
        {
            get { return _stateText; }
            set
            {
                _stateText = value;
                PropertyChanged.Notify(() => StateText);
            }
        }

        public string ProgressText
        {
            get { return _progressText; }
            set
            {
                _progressText = value;
                PropertyChanged.Notify(() => ProgressText);
            }
        }

        public double Maximum
        {
            get { return _maximum; }
            set
            {
                _maximum = value;
                PropertyChanged.Notify(() => Maximum);
            }
        }

        public bool UpdateInProgress
        {
            get { return _updateInProgress; }
            set
            {
                _updateInProgress = value;
                PropertyChanged.Notify(() => UpdateInProgress);
            }
        }


    }
}
