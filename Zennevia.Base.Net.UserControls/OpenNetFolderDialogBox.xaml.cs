/*
 * Dialog window that wraps a network folder browser and exposes the folder it picks as
 * SelectedPath. The constructor links its SelectedPath two-way to the embedded browser, so the
 * path chosen in the tree appears here and a path set here reaches the browser. Source is kept in
 * a plain field and announced through PropertyChanged. The OK and Cancel handlers only set
 * DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Data;
using Zennevia.Net;
using Zennevia.Wpf.Events;
using System.ComponentModel;

namespace Zennevia.Wpf.Net
{
    /// <summary>
    /// Interaction logic for OpenNetFolderDialogBox.xaml
    /// </summary>
    public partial class OpenNetFolderDialogBox : Window, INotifyPropertyChanged
    {
        public static readonly DependencyProperty SelectedPathProperty =
DependencyProperty.Register("SelectedPath", typeof(String), typeof(OpenNetFolderDialogBox), new UIPropertyMetadata(String.Empty));

        public static readonly DependencyProperty TopDirProperty =
DependencyProperty.Register("TopDir", typeof(Boolean), typeof(OpenNetFolderDialogBox), new UIPropertyMetadata(true));
        /// <summary>
        /// The _source
        /// </summary>
        private ITransferProtocol _source;

        public string SelectedPath
        {
            get { return (String)GetValue(SelectedPathProperty); }
            set { SetValue(SelectedPathProperty, value); }
        }

        public Boolean TopDir
        {
            get { return (Boolean)GetValue(TopDirProperty); }
            set { SetValue(TopDirProperty, value); }
        }
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
        public ITransferProtocol Source
        {
            get { return _source; }
            set 
            {
                _source = value;
                // Source is not a dependency property, so listeners learn of a new value only
                // through this notification.
                this.Notify(() => Source);
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenNetFolderDialogBox"/> class.
        /// </summary>
        public OpenNetFolderDialogBox()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because netBrowser is created there and would
            // still be null before it.
            Binding selectedPathBind = new Binding("SelectedPath");
            selectedPathBind.Source = netBrowser;
            selectedPathBind.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(this, SelectedPathProperty, selectedPathBind);
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it, and ShowDialog
            // returns this value.
            this.DialogResult = false;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
