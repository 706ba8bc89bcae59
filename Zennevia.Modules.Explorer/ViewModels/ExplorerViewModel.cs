/*
 * Backs an explorer view that lists a folder's files as lazily loaded thumbnail entries and
 * filters them by search text. A folder-change event starts a BackgroundWorker that builds a new
 * collection of placeholder entries. The worker posts that collection to the UI dispatcher and
 * then installs a filter on the collection's default view. A thread-pool loop swaps the oldest
 * cached thumbnails back to placeholders once too many are cached. A one-shot timer fetches the
 * visible entries and then restarts the shared thumbnail queue after it was stopped; the
 * collection and view are shared across these threads under one recursive reader-writer lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Zennevia.Collections;
using Zennevia.Composite.Infrastructure;
using Zennevia.DataVirtualization;
using Zennevia.IO;
using Zennevia.MediaManager.IO;
using Zennevia.Modules.Explorer.Properties;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Events;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using System.Timers;

namespace Zennevia.Modules.Explorer.ViewModels
{
    public class ExplorerViewModel : IExplorerViewModel, INotifyPropertyChanged
    {
        #region Fields

        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Starts empty, is set to null when a fill begins, and is later replaced by a new
        /// instance, so bindings must follow the property change rather than keep the old instance.
        /// </summary>
        private ObservableCollection<DataRefBase<IShellFile>> _fileCollection = new ObservableCollection<DataRefBase<IShellFile>>();
        /// <summary>
        /// Square, with ExplorerThumbnailSize (128 by default) on each side.
        /// </summary>
        private Size _childSize;
        /// <summary>
        /// Placeholder bitmap for entries whose thumbnail is not loaded or has been recycled; it
        /// stays null if the resource cannot be loaded.
        /// </summary>
        private ImageSource _defaultImage;
        private ObservableCollection<DataRefBase<IShellFile>> _selectedItems;
        private Dispatcher _dispatcher;
        /// <summary>
        /// Default view of the current FilesCollection with the search filter attached; it is null
        /// until the first fill completes, which is why Search checks it.
        /// </summary>
        private ICollectionView _filesCollectionView;
        private ICommand _searchCommand;
        private ICommand _startDraggingCommand;
        private ICommand _addCommand;
        private string _searchText;
        private ICommand _stopProcessCommand;
        private SyncQueue<SourceExplorerChangedMessage<IShellFolder, IShellSource>> _taskQueue;
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Recursion is allowed, so a thread that already holds the lock can enter it again.
        /// </summary>
        private ReaderWriterLockSlim _readWriteLockFilesCollection = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Holds only the latest fill request that arrived while the worker was busy; a newer
        /// request overwrites an older one.
        /// </summary>
        private Action _lastFillCollectionRequest;
        /// <summary>
        /// Delay in milliseconds between stopping the thumbnail queue and restarting it
        /// (StopRestartTimerTime, 50 by default).
        /// </summary>
        private System.Timers.Timer _timerRestart = new System.Timers.Timer(Settings.Default.StopRestartTimerTime);

        #endregion Fields

        public ExplorerViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Every folder-change message is routed to FillCollection.
            _eventAggregator.GetEvent<SourceExplorerChangedEvent<IShellFolder, IShellSource>>()
                .Subscribe(FillCollection);
            // With AutoReset off, the timer fires once per Start, so each StopProcess call arms a
            // single countdown.
            _timerRestart.AutoReset = false;
            _timerRestart.Elapsed += new ElapsedEventHandler(TimerRestartElapsed);
            _childSize = new Size(Settings.Default.ExplorerThumbnailSize, Settings.Default.ExplorerThumbnailSize);
            // Every later UI update is sent to the dispatcher of the constructing thread, so the
            // view model must be created on the UI thread.
            _dispatcher = Dispatcher.CurrentDispatcher;
            _taskQueue = new SyncQueue<SourceExplorerChangedMessage<IShellFolder, IShellSource>>();
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += BackgroundWorkerFillCollection;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorkerFillCollectionCompleted;
            // Cancellation support lets FillCollection abort a running fill when a newer folder
            // arrives.
            _backgroundWorker.WorkerSupportsCancellation = true;
            try
            {
                // Pack URI for a resource inside this assembly, for example
                // /AssemblyName;component/Images/Settings.png.
                var uri = new Uri(string.Format("/{0};component/{1}",
                    typeof(ExplorerViewModel).Assembly.GetName().Name,
                    "Images/Settings.png"), UriKind.Relative);
            _defaultImage = new System.Windows.Media.Imaging.BitmapImage(uri);
            }
            catch(Exception e)
            {
            }
            // The recycler loop runs on a pool thread for the lifetime of the process.
            ThreadPool.QueueUserWorkItem(Recycling);
        }

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Attributes

        public ICommand AddCommand
        {
            get
            {
                if (_addCommand == null)
                {
                    // Collects the current data of every selected entry and publishes the list as
                    // an action whose Type is "Add".
                    _addCommand = new DelegateCommand(() =>
                     {
                         IList<IShellFile> selectedItems = new List<IShellFile>();
                         // The foreach casts each entry, so every selected item must be an
                         // AsyncQueueIFileRef or the loop throws InvalidCastException.
                         foreach (AsyncQueueIFileRef item in SelectedItems)
                         {
                             IShellFile shellFile = item.GetData();
                             selectedItems.Add(shellFile);
                         }
                         _eventAggregator.GetEvent<ActionEvent<IList<IShellFile>>>().Publish(
                             new ActionMessage<IList<IShellFile>>()
                                 {
                                     Type = "Add",
                                     Param = selectedItems
                                 }
                                 );
                     });
                }
                return _addCommand;
            }
            set { _addCommand = value; }
        }

        public Size ChildSize
        {
            get
            {
                return _childSize;
            }
            set
            {
                // Listeners are notified only when the size actually changes.
                if (value != _childSize)
                {
                    _childSize = value;
                    PropertyChanged.Notify(() => ChildSize);
                }
            }
        }

        /// <summary>
        /// La collection de fichiers
        /// </summary>
        public ObservableCollection<DataRefBase<IShellFile>> FilesCollection
        {
            get { return _fileCollection; }
            set
            {
                // There is no equality check here, so every assignment notifies, including the
                // null set at the start of a fill.
                _fileCollection = value;
                PropertyChanged.Notify(() => FilesCollection);
            }
        }

        public ObservableCollection<DataRefBase<IShellFile>> SelectedItems
        {
            get
            {
                if (_selectedItems == null)
                {
                    _selectedItems = new ObservableCollection<DataRefBase<IShellFile>>();
                }
                return _selectedItems;
            }
            set
            {
                _selectedItems = value;
                PropertyChanged.Notify(() => SelectedItems);
            }
        }

        public int FirstVisibleItem { get; set; }

        public int LastVisibleItem { get; set; }

        /// <summary>
        /// Recherche dans la source
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    // CanExecute rejects only the empty string; a null parameter is allowed.
                    _searchCommand = new DelegateCommand<string>(Search, x => x != string.Empty);
                }
                return _searchCommand;
            }
            set { _searchCommand = value; }
        }

        /// <summary>
        /// Demarre le 'drag n drop' d'éléments de la sources
        /// </summary>
        public ICommand StartDraggingCommand
        {
            get
            {
                if (_startDraggingCommand == null)
                {
                    _startDraggingCommand = new DelegateCommand(StartDragging);
                }
                return _startDraggingCommand;
            }
            set { _startDraggingCommand = value; }
        }

        /// <summary>
        /// Le texte pour la recherche dans la source
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if(value != _searchText)
                { _searchText = value;
                PropertyChanged.Notify(() => SearchText);
                }
            }
        }

        public ICommand StopProcessCommand
        {
            get
            {
                if (_stopProcessCommand == null)
                {
                    _stopProcessCommand = new DelegateCommand<object>(StopProcess, o => true);
                }
                return _stopProcessCommand;
            }
            set { _stopProcessCommand = value; }
        }

        /// <summary>
        /// La taille unique de l'item de la source
        /// </summary>
        public double UniformChildSize
        {
            // Returns the width only; the setter below keeps ChildSize square and raises the
            // ChildSize notification through it.
            get { return ChildSize.Width;  }
            set { ChildSize = new Size(value, value); }
        }

        #endregion Attributes

        #region Methods

        /// <summary>
        /// The text argument is not read. The filter reads SearchText each time it runs, so a
        /// refresh at idle priority applies the current text.
        /// </summary>
        public void Search(string searchText)
        {
            _dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)delegate()
                {

                        // The write lock stops the worker and the recycler from changing entries
                        // while Refresh runs the filter over them.
                        _readWriteLockFilesCollection.EnterWriteLock();
                        try
                        {
                            if (_filesCollectionView != null)
                            {
                                _filesCollectionView.Refresh();
                            }
                        }
                        finally
                        {
                            _readWriteLockFilesCollection.ExitWriteLock();
                        }

                });
        }

        public void StartDragging()
        { _eventAggregator.GetEvent<StartDraggingEvent>().Publish(string.Empty);
        }

        /// <summary>
        /// Each call stops the queue and restarts the timer's countdown, so the queue resumes
        /// StopRestartTimerTime milliseconds after the last of several quick calls.
        /// </summary>
        public void StopProcess(object o)
        {
            _timerRestart.Stop();
            AsyncQueueDataRef<IShellFile, IShellFile>.StopQueue();
            _timerRestart.Start();
           
        }

        #endregion Methods

        #region Protected methods

        protected void FillCollection(SourceExplorerChangedMessage<IShellFolder, IShellSource> message)
        {
            // Stops the thumbnail queue first, so no loads run against a collection that is being
            // replaced.
            AsyncQueueDataRef<IShellFile, IShellFile>.StopQueue();

            // A busy BackgroundWorker cannot be started again, so the request is parked and
            // replayed by the completed handler.
            if(_backgroundWorker.IsBusy)
            {
                _backgroundWorker.CancelAsync();
                _lastFillCollectionRequest = () => _backgroundWorker.RunWorkerAsync(message);
            }
            else
            {
                _backgroundWorker.RunWorkerAsync(message);

            }
        }

        /// <summary>
        /// Every 500 milliseconds, under a read lock, lists the cached entries oldest CachedTime
        /// first. Entries are reset only when more than ImagesCached (500 by default) are cached.
        /// </summary>
        protected void Recycling(object o)
        {
            while (true)
            {
                _readWriteLockFilesCollection.EnterReadLock();
                try
                {

                    int count = 0;
                    if (FilesCollection != null)
                    {
                        var orderByTime = from AsyncQueueIFileRef item in FilesCollection
                                          where item.IsCached()
                                          orderby item.CachedTime
                                          select item;

                        var listOfItemToRecycle = orderByTime.ToList();
                        if (listOfItemToRecycle.Count > Settings.Default.ImagesCached)
                        {
                            // Trace: count starts at 0, and the loop breaks only after a reset
                            // made while count already exceeds ImagesToFree. With the default of
                            // 100, up to 102 entries are reset per pass; entries with null data
                            // are skipped and not counted.
                            foreach (var item in listOfItemToRecycle)
                            {
                                // Locks the entry, as the view filter does, so its data is not
                                // swapped while the filter is reading it.
                                lock (item)
                                {
                                    if (item.GetData() != null)
                                    {
                                        // The replacement keeps the file name, so a recycled entry
                                        // still matches the search text.
                                        item.ResetData(new Zennevia.MediaManager.IO.File()
                                        {
                                            Thumbnail = new Zennevia.MediaManager.IO.Thumbnail()
                                            {
                                                BitmapSource = _defaultImage
                                            },
                                            Name = item.GetData().Name
                                        }
                                            );

                                        if (count <= Settings.Default.ImagesToFree)
                                        {
                                            ++count;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            GC.Collect();
                        }
                    }
                }
                catch (Exception e)
                {
                }
                finally
                {
                    _readWriteLockFilesCollection.ExitReadLock();
                }
                Thread.Sleep(500);
            }
        }
        #endregion Protected methods

        #region Private methods

        private void BackgroundWorkerFillCollectionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Replays the pending request whether or not the run saw the cancel (an empty folder
            // finishes first). The field is cleared afterwards so it runs once.
            if (_lastFillCollectionRequest != null)
            {
                _lastFillCollectionRequest();
                _lastFillCollectionRequest = null;
            }
        }

        /// <summary>
        /// Runs on the worker thread: enumerates the folder, builds placeholder entries, then posts
        /// the result to the dispatcher.
        /// </summary>
        private void BackgroundWorkerFillCollection(object sender, DoWorkEventArgs e)
        {
            SourceExplorerChangedMessage<IShellFolder, IShellSource> message = e.Argument as SourceExplorerChangedMessage<IShellFolder, IShellSource>;
            AsyncQueueDataRef<IShellFile, IShellFile>.StopQueue();
            IEnumerable<IShellFile> filesEnumerable;

            System.Collections.Specialized.StringCollection filterExtension = Settings.Default.FilterExtension;
            // With a missing or empty list, every file is taken. Otherwise a file passes only if
            // its Extension exactly equals one listed string, such as .jpg or .tiff.
            if (filterExtension == null || filterExtension.Count == 0)
            {
                filesEnumerable = message.Source.GetFiles(message.Folder);
            }
            else
            {
                filesEnumerable = message.Source.GetFiles(message.Folder, f => filterExtension.Contains(f.Extension)); 
            }
            _readWriteLockFilesCollection.EnterWriteLock();
            var newFilesCollection = new ObservableCollection<DataRefBase<IShellFile>>();
            try
            {
                // Clears the bound collection before enumerating, so the view shows nothing while
                // the new list is being built.
                FilesCollection = null;
                GC.Collect();
            }
            finally
            {
                _readWriteLockFilesCollection.ExitWriteLock();
            }
            foreach (IShellFile file in filesEnumerable)
            {
                // The lock is taken per file, so readers can run in between during a long
                // enumeration.
                _readWriteLockFilesCollection.EnterWriteLock();
                try
                {
                    // Each entry starts as a placeholder holding the default image and the file
                    // name; LoadThumbnail and the dispatcher are passed in for loading the real
                    // data later.
                    newFilesCollection.Add(new AsyncQueueIFileRef(
                        file,
                        new Zennevia.MediaManager.IO.File()
                        {
                            Thumbnail = new Zennevia.MediaManager.IO.Thumbnail()
                            {
                                BitmapSource = _defaultImage
                            },
                            Name = file.Name
                        }, LoadThumbnail, _dispatcher));
                    // Cancellation is checked after every added file. A cancelled run discards
                    // newFilesCollection and leaves FilesCollection null.
                    if (_backgroundWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                finally
                {
                    _readWriteLockFilesCollection.ExitWriteLock();
                }
            }
            if (!e.Cancel)
            {
                // Both posts use DataBind priority and are queued in this order, so the collection
                // is assigned before the view is built from it.
                _dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action<ObservableCollection<DataRefBase<IShellFile>>>(
                    (obj) =>
                    {
                        FilesCollection = obj;
                    }),newFilesCollection);

            }
            if (!e.Cancel)
            {
                _dispatcher.BeginInvoke(DispatcherPriority.DataBind, (Action)delegate
                {
                    _readWriteLockFilesCollection.EnterWriteLock();
                    try
                    {
                        // The view comes from FilesCollection as it stands when this runs, which
                        // is the collection assigned by the previous post.
                        _filesCollectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(FilesCollection);
                        // Hides entries whose data is null. With search text, it keeps names that
                        // contain the text, ignoring case, so "Beach" matches "beach_01.jpg";
                        // without search text it keeps every loaded entry.
                        _filesCollectionView.Filter = (obj) =>
                        {
                            bool result = false;
                            AsyncQueueIFileRef asyncIFileRef = obj as AsyncQueueIFileRef;
                            if (asyncIFileRef != null)
                            {
                                lock (asyncIFileRef)
                                {
                                    IShellFile data = asyncIFileRef.GetData();
                                    if (data != null)
                                    {
                                        if (!string.IsNullOrEmpty(SearchText))
                                        {
                                            result = data.Name.ToLower().Contains(SearchText.ToLower());
                                        }
                                        else
                                        {
                                            result = true;
                                        }
                                    }
                                }
                            }

                            return result;
                        };
                        _filesCollectionView.Refresh();
                    }
                    finally
                    {
                        _readWriteLockFilesCollection.ExitWriteLock();
                    }
                });
            }
        }

        /// <summary>
        /// Loader given to each entry: reads Thumbnail.BitmapSource and discards it only to run
        /// that getter, then returns the same file.
        /// </summary>
        IShellFile LoadThumbnail(IShellFile fi)
        {
            if (fi.Thumbnail != null)
            {
                try
                {
                    var imgSource = fi.Thumbnail.BitmapSource;
                }
                catch (Exception e)
                {
                }
            }

            return fi;
        }

        /// <summary>
        /// PErmet de redemarrer les traitments asynchrones chargé de remplir la collection de fichier
        /// </summary>
        private void TimerRestartElapsed(Object sender, ElapsedEventArgs e)
        {
            // Runs synchronously on the UI thread at Background priority, so the timer thread
            // waits until it finishes; DisableProcessing keeps the dispatcher from handling other
            // work during the fetch loop.
            _dispatcher.Invoke(DispatcherPriority.Background, (Action)delegate
            {
                using (var processingDisabled = _dispatcher.DisableProcessing())
                {
                    // Needs a valid visible range, where -1 means none; for example, First 10 and
                    // Last 14 give indices 10 to 14.
                    if (LastVisibleItem >= FirstVisibleItem && FirstVisibleItem != -1)
                    {
                        // The sort key multiplies each index by a fresh random number, so visible
                        // entries are fetched in a varying order rather than from top to bottom.
                        var range = from index in Enumerable.Range(FirstVisibleItem, LastVisibleItem - FirstVisibleItem + 1)
                                    orderby index * index * new Random().Next()
                                    select index;

                        _readWriteLockFilesCollection.EnterReadLock();
                        try
                        {
                            foreach (int i in range)
                            {
                                if (i >= FirstVisibleItem && i <= LastVisibleItem)
                                {
                                    // Positions count within the filtered view, not within
                                    // FilesCollection.
                                    if (_filesCollectionView.MoveCurrentToPosition(i))
                                    {
                                        AsyncQueueIFileRef item = _filesCollectionView.CurrentItem as AsyncQueueIFileRef;
                                        if (item != null)
                                        {
                                            item.FetchData();
                                        }
                                    }
                                }
                            }

                        }
                        catch (Exception exc)
                        {
                        }
                        finally
                        {
                            _readWriteLockFilesCollection.ExitReadLock();
                        }

                        // Restarts the queue after the visible entries have been requested, even
                        // if the loop threw; with no valid visible range the queue stays stopped.
                        AsyncQueueDataRef<IShellFile, IShellFile>.StartQueue();
                    }
                }
            });
        }

        #endregion Private methods
    }
}
