using System;
using System.Collections.Generic;
using System.Linq;
using Zennevia.Wpf.MVVM.ViewModels;
using Zennevia.IO;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Media;
using Zennevia.Net;

namespace Zennevia.Wpf.Net.ViewModels
{
    /// <summary>
    /// Class providing a view of a the Folder system
    /// Based on TreeViewViewModel pattern described here:
    /// http://www.codeproject.com/KB/WPF/TreeViewSelectedItem.aspx
    /// </summary>
    public class FolderViewModel : TreeViewItemViewModel
    {
        /// <summary>
        /// The backworker runs the loading task on file system trough a ssh protocol
        /// </summary>
        internal static BackgroundWorker _backWorker = new BackgroundWorker();
        /// <summary>
        /// the dispatcher used in the backworker to access th UI
        /// </summary>
        private Dispatcher _dispatch;
        /// <summary>
        /// Gets if the backworker has is busy loading something
        /// </summary>
        private bool _isBusy;
        /// <summary>
        /// The folder
        /// </summary>
        private IFolder _folder;
        /// <summary>
        /// Gets or sets the root folder view model.
        /// </summary>
        /// <value>The folder.</value>
        [System.Reflection.Obfuscation(Feature = "renaming")]
        public IFolder Folder
        {
            get { return _folder; }
            set
            {
                _folder = value;
                OnPropertyChanged("Folder");
            }
        }
        /// <summary>
        /// Gets or sets the source.
        /// The source that will be loaded
        /// </summary>
        /// <value>The source.</value>
        public ISource<IFolder, IFile> Source { get; set; }
        /// <summary>
        /// Gets or sets the thumbnail.
        /// </summary>
        /// <value>The thumbnail.</value>
        public ImageSource Thumbnail { get; set; }
        /// <summary>
        /// Gets a value indicating whether the backworder of this folder is busy.
        /// </summary>
        /// <value><c>true</c> if this instance is busy; otherwise, <c>false</c>.</value>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="FolderViewModel"/> is expanded.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if is expanded; otherwise, <c>false</c>.
        /// </value>
        public override bool IsExpanded
        {
            get
            {
                return base.IsExpanded;
            }
            set
            {
                // While the shared worker is loading any node, expand and collapse requests are
                // ignored.
                if (!_backWorker.IsBusy)
                    base.IsExpanded = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderViewModel"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="folder">The folder.</param>
        /// <param name="parent">The parent.</param>
        public FolderViewModel(ISource<IFolder, IFile> source, IFolder folder, FolderViewModel parent)
            : base(parent, true)
        {
            Folder = folder;
            Source = source;
            // Child nodes are built inside the dispatcher callback, so they capture that same
            // dispatcher.
            _dispatch = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// The worker is static and shared by every node, and only the node that started the run
        /// is subscribed. On completion it clears its own IsBusy and removes its own handlers, so a
        /// later run executes only the node that started it.
        /// </summary>
        private void _backWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            _backWorker.DoWork -= new DoWorkEventHandler(_backWorker_DoWork);
            _backWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(_backWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Protected constructor so that subviewmodels can be instantiated and set
        /// different parent
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="lazyLoadChildren">if set to <c>true</c> [lazy load children].</param>
        protected FolderViewModel(TreeViewItemViewModel parent, bool lazyLoadChildren)
            : base(parent, lazyLoadChildren)
        {
        }
        /// <summary>
        /// called when a backworker hsa to collect the subfolder data
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void _backWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any exception while loading is swallowed, and the node keeps whatever children were
            // added before it.
            try
            {
                if (Source != null)
                {
                    // Only a source that is a TransferProtocol is connected on demand before
                    // listing; any other source is used as it is.
                    TransferProtocol prot = Source as TransferProtocol;
                    if (prot != null && !prot.Connected)
                        prot.Connect();

                    var folders = Source.GetFolders(Folder);

                    // A folder with no absolute path, relative path or parent counts as the root
                    // placeholder. Its subfolders are listed first, then Folder is replaced by
                    // what the source reports as the root.
                    if (String.IsNullOrEmpty(Folder.AbsolutePath) && String.IsNullOrEmpty(Folder.RelativePath) && Folder.Parent == null)
                    {
                        Folder = Source.GetRootFolder();
                    }

                    List<IFolder> lsFolders = folders.ToList();
                    // String.CompareTo compares by the current culture, so the order follows that
                    // culture's collation rather than raw character codes.
                    lsFolders.Sort(delegate(IFolder a, IFolder b)
                    {
                        return a.Name.CompareTo(b.Name);
                    });

                    foreach (IFolder f in lsFolders)
                    {
                        IFolder currentFolder = f;
                        // Children is bound to the tree, so each add is marshalled to the stored
                        // dispatcher. Invoke blocks the worker until that add has run.
                        _dispatch.Invoke(new Action(() =>
                        {
                            // Skips "." and ".." entries. Any path whose last character is a dot
                            // is skipped too.
                            if(!currentFolder.AbsolutePath.EndsWith("..") && !currentFolder.AbsolutePath.EndsWith("."))
                                Children.Add(new FolderViewModel(Source, currentFolder, this));
                        }), null);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Loads a subitem
        /// </summary>
        protected override void LoadChildren()
        {
            // A load request made while another node is loading is dropped, not queued.
            if (!_backWorker.IsBusy)
            {
                this.IsBusy = true;
                // The handlers are attached just before the run and detached in the completion
                // handler, so the shared worker runs only this node's DoWork.
                _backWorker.DoWork += new DoWorkEventHandler(_backWorker_DoWork);
                _backWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_backWorker_RunWorkerCompleted);
                _backWorker.RunWorkerAsync();
            }
        }

    }
}
