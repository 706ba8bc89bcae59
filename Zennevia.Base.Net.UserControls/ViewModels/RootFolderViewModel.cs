/*
 * Presents a remote directory tree reached through Source, an ITransferProtocol, as one root
 * FolderViewModel built for SelectedPath. Reading Folders creates the collection once Source is
 * set, and seeds the root whenever the collection is empty, so the tree is rebuilt after Refresh,
 * a Source change or a move to the parent. NavigateCommand moves SelectedItem and SelectedPath to
 * the clicked node. TopFolderCommand moves SelectedPath up one level and rebuilds the root.
 * NewFolderCommand creates a directory under SelectedPath and adds a node for it. IsBusy follows
 * the static background worker that FolderViewModel exposes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Zennevia.IO;
using Zennevia.Net;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Events;
using Zennevia.Wpf.MVVM.ViewModels;

namespace Zennevia.Wpf.Net.ViewModels
{
    public class RootFolderViewModel: INotifyPropertyChanged, IRootFolderViewModel
    {
        ObservableCollection<FolderViewModel> _folders;
        ITransferProtocol _transfer;
        Boolean _isBusy = false;
        FolderViewModel _selectedItem;
        ICommand _navigateCommand;
        ICommand _topFolderCommand;
        ICommand _newFolderCommand;
        string _selectedPath = String.Empty;
        
        /// <summary>
        /// The worker is a static field of FolderViewModel, so every instance subscribes to the
        /// same worker, and each instance's IsBusy is true during every run of it, whoever started
        /// it.
        /// </summary>
        public RootFolderViewModel()
        {
            FolderViewModel._backWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(_backWorker_DoWork);
            FolderViewModel._backWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_backWorker_RunWorkerCompleted);
        }

        public Zennevia.Net.ITransferProtocol Source
        {
            get { return _transfer; }
            set 
            {
                // Only a connected previous protocol is closed and its tree dropped. Folders is
                // read through its getter, which may seed a root first, and is then emptied.
                // Nulling _folders makes the next read build a new tree for the new Source.
                if (_transfer != null && _transfer.Connected)
                {
                    _transfer.Close();
                    Folders.Clear();
                    _folders = null;
                }

                _transfer = value;
                PropertyChanged.Notify(() => Source);
            }
        }

        public string SelectedPath
        {
            get { return _selectedPath; }
            set 
            { 
                _selectedPath = value;
                PropertyChanged.Notify(() => SelectedPath);
            }
        }

        public Zennevia.Wpf.Net.ViewModels.FolderViewModel SelectedItem
        {
            get { return _selectedItem; }
            set { 
                _selectedItem = value;
                PropertyChanged.Notify(() => SelectedItem);
            }
        }

        public ICommand NavigateCommand
        {
            get
            {
                if (_navigateCommand == null)
                {
                    // A parameter that is not a FolderViewModel sets SelectedItem to null and
                    // leaves SelectedPath as it was.
                    _navigateCommand = new DelegateCommand<object>((p) =>
                        {
                            FolderViewModel vm = p as FolderViewModel;
                            SelectedItem = vm;
                            if (vm != null)      
                                SelectedPath = vm.Folder.AbsolutePath;
                        });
                }

                return _navigateCommand;
            }
            set { _navigateCommand = value; }
        }

        public ICommand NewFolderCommand
        {
            get
            {
                if (_newFolderCommand == null)
                {
                    _newFolderCommand = new DelegateCommand(() =>
                        {
                            NewFolder();
                        });
                }

                return _newFolderCommand;
            }
            set { _newFolderCommand = value; }
        }

        public System.Windows.Window ParentWindow
        {
            get;
            set;
        }


        public ICommand TopFolderCommand
        {
            get
            {
                if (_topFolderCommand == null)
                {
                    _topFolderCommand = new DelegateCommand(() =>
                        {
                            GoToParentDir();
                        });
                }

                return _topFolderCommand;
            }
            set { _topFolderCommand = value; }
        }

        private void NewFolder()
        {

            // The dialog is owned by ParentWindow and centered on it.
            NewFolderDialog oDlg = new NewFolderDialog();
            oDlg.Owner = ParentWindow;
            oDlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;


            Nullable<bool> result = oDlg.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true, as set by the
            // dialog's OK handler, creates the folder.
            if (result.HasValue && result.Value)
            {
                try
                {
                    // The folder is created before SelectedPath moves, so if MakeDir throws, the
                    // selection stays as it was. For example, "/www" with "img" gives "/www/img",
                    // and "/" gives "/img".
                    _transfer.MakeDir(SelectedPath.TrimEnd('/') + "/" + oDlg.FolderName);
                    SelectedPath = SelectedPath.TrimEnd('/') + "/" + oDlg.FolderName;
                    // The new node's label is the last path segment, for example "img" from
                    // "/www/img".
                    TransferProtocolFolder oTPF = new TransferProtocolFolder(SelectedPath);
                    oTPF.Name = System.IO.Path.GetFileName(SelectedPath);
                    FolderViewModel oFVM = new FolderViewModel(this._transfer, oTPF, null);
                    // The node is marked selected, but SelectedItem keeps pointing at its parent.
                    // With no SelectedItem the folder exists on the server but no node is added.
                    oFVM.IsSelected = true;

                    if (SelectedItem != null)
                        SelectedItem.Children.Add(oFVM);
                }
                catch (Exception) { }

            }

        }

        private void GoToParentDir()
        {
            var strAbsolutePath = SelectedPath;

            if (!string.IsNullOrEmpty(strAbsolutePath))
            {
                // Path.GetDirectoryName works with backslashes, so its result is turned back into
                // a forward-slash path. "/www/img" gives "\www" and then "/www", and "/www" gives
                // "/". "/" gives null, which leaves everything unchanged at the top.
                strAbsolutePath = Path.GetDirectoryName(SelectedPath);
                if (!string.IsNullOrEmpty(strAbsolutePath))
                {
                    strAbsolutePath = strAbsolutePath.Replace("\\", "/");

                    SelectedPath = strAbsolutePath;

                    // The collection still holds the old root, so it is emptied first, because
                    // InitRootFolder only seeds an empty collection.
                    Folders.Clear();
                    InitRootFolder();
                }
            }

        }

        void InitRootFolder()
        {
            // Does nothing until Source has let the collection exist, and adds a root only to an
            // empty collection, so repeated reads of Folders keep a single root.
            if (_folders != null && _folders.Count == 0)
            {
                var strAbsolutePath = SelectedPath;

                // The label is the last segment of SelectedPath with one trailing slash dropped:
                // "/www/img/" gives "img", while "/" stays "/". The folder object itself keeps the
                // untrimmed path.
                if (strAbsolutePath.Length > 1 && strAbsolutePath.EndsWith("/"))
                    strAbsolutePath = strAbsolutePath.Remove(strAbsolutePath.Length - 1);

                if (strAbsolutePath != "/")
                    strAbsolutePath = Path.GetFileName(strAbsolutePath);

                TransferProtocolFolder exTransferProtocolFolder = new TransferProtocolFolder(this.SelectedPath);
                exTransferProtocolFolder.Name = strAbsolutePath;
                FolderViewModel oFolder = new FolderViewModel(this._transfer, exTransferProtocolFolder, null);

                SelectedItem = oFolder;
                oFolder.IsSelected = true;
                oFolder.IsExpanded = true;

                // Removing before adding keeps at most one RootFolder_PropertyChanged subscription
                // on this node.
                oFolder.PropertyChanged -= new PropertyChangedEventHandler(RootFolder_PropertyChanged);
                oFolder.PropertyChanged += new PropertyChangedEventHandler(RootFolder_PropertyChanged);

                _folders.Add(oFolder);
            }
        }

        void RootFolder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When no starting path was given, SelectedPath takes the root's AbsolutePath once its
            // Folder changes. A non-empty SelectedPath is never overwritten here.
            if (e.PropertyName == "Folder" && String.IsNullOrEmpty(this.SelectedPath))
            {
                this.SelectedPath = (sender as FolderViewModel).Folder.AbsolutePath;
            }
        }

        void _backWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
        }

        /// <summary>
        /// This handler runs on the worker thread, so IsBusy turns true and its change is raised
        /// from that thread. RunWorkerCompleted resets it.
        /// </summary>
        void _backWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            IsBusy = true;
        }

        [Obfuscation(Feature = "renaming")]
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                PropertyChanged.Notify(() => IsBusy);
            }
        }


        public ObservableCollection<FolderViewModel> Folders
        {
            get
            {
                // The collection exists only once Source is set, and before that Folders returns
                // null. Every read runs InitRootFolder, which seeds a root when the collection is
                // empty.
                if (_folders == null && _transfer != null)
                    _folders = new ObservableCollection<FolderViewModel>();

                InitRootFolder();

                return this._folders;
            }
        }

        /// <summary>
        /// Drops the tree so the next read of Folders builds the root for the current Source and
        /// SelectedPath. The view calls it when it is shown, once the callers have set both.
        /// </summary>
        public void Refresh()
        {
            _folders = null;
            PropertyChanged.Notify(() => Folders);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
