using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Zennevia.Net;
using Zennevia.Wpf.Net.ViewModels;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows.Input;

namespace Zennevia.Wpf.Net
{
    /// <summary>
    /// User control that allow to select a folder in a remote server
    /// </summary>
    public partial class NetworkBrowser : UserControl
    {

        public static readonly DependencyProperty SourceProperty =
DependencyProperty.Register("Source", typeof(ITransferProtocol), typeof(NetworkBrowser), new UIPropertyMetadata(null, new PropertyChangedCallback(OnSourcePropertyChangedCallback)));

        public static readonly DependencyProperty TopDirProperty =
DependencyProperty.Register("TopDir", typeof(Boolean), typeof(NetworkBrowser), new UIPropertyMetadata(true));

        public static readonly DependencyProperty SelectedPathProperty =
DependencyProperty.Register("SelectedPath", typeof(String), typeof(NetworkBrowser), new UIPropertyMetadata(String.Empty));
        
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
        public ITransferProtocol Source
        {
            get { return (ITransferProtocol)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Boolean TopDir
        {
            get { return (Boolean)GetValue(TopDirProperty); }
            set { SetValue(TopDirProperty, value); }
        }

        public String SelectedPath
        {
            get { return (String)GetValue(SelectedPathProperty); }
            set { SetValue(SelectedPathProperty, value); }
        }
        /// <summary>
        /// A new source reaches the view model only while DataContext implements
        /// IRootFolderViewModel; otherwise the change is ignored here.
        /// </summary>
        protected static void OnSourcePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NetworkBrowser target = d as NetworkBrowser;
            if (target != null)
            {
                IRootFolderViewModel vm = target.DataContext as IRootFolderViewModel;
                if (vm != null)
                {
                    vm.Source = e.NewValue as ITransferProtocol;
                }
            }
        }
        private RootFolderViewModel vm;
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkBrowser"/> class.
        /// </summary>
        public NetworkBrowser()
        {
            InitializeComponent();
            vm = new RootFolderViewModel();
            vm.PropertyChanged += new PropertyChangedEventHandler(vm_PropertyChanged);
            
            this.DataContext = vm;
            // The binding source is vm itself, not DataContext, so SelectedPath stays tied to this
            // view model even if DataContext is replaced.
            Binding selectedPathBind = new Binding("SelectedPath");
            selectedPathBind.Source = vm;
            selectedPathBind.Mode = BindingMode.TwoWay;
            this.SetBinding(SelectedPathProperty, selectedPathBind);
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(NetworkBrowser_IsVisibleChanged);
        }

        /// <summary>
        /// Window.GetWindow returns null until the control sits in a window's tree, so the parent
        /// window is looked up again on every visibility change. On becoming visible the tree is
        /// rebuilt from the Source and SelectedPath the caller has set by then.
        /// </summary>
        void NetworkBrowser_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            vm.ParentWindow = Window.GetWindow(this);
            if (IsVisible)
                vm.Refresh();
        }

        void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            vm.NavigateCommand.Execute(e.NewValue);
        }

        void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // BeginInvoke queues the cursor change on this control's dispatcher, whatever thread
            // raised the event. vm.IsBusy is read when the queued action runs, not when the event
            // is raised.
            if (e.PropertyName == "IsBusy")
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (vm.IsBusy)
                            this.Cursor = Cursors.Wait;
                        else
                            this.Cursor = Cursors.Arrow;
                    }));
        }
    }
}
