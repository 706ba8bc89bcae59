/*
 * Builds and serves the file list for a media explorer view: a background worker enumerates a
 * source folder into a new collection of file references with placeholder data, then posts to the
 * UI dispatcher, which publishes the collection and attaches a search filter to its default view.
 * A reader-writer lock guards the collection against a thread-pool loop that, every half second,
 * swaps the oldest cached thumbnails back to a default image once too many are cached. The shared
 * thumbnail queue is stopped by filling and by StopProcess, and a one-shot timer restarts it after
 * requesting data for the visible index range. Commands expose search, add (raising
 * AddSelectedMedia with the selected files), dragging and stopping. The instance must be
 * constructed on the UI thread, because it captures that thread's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Zennevia.Events;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Events;
using Zennevia.Wpf.Controls.MediaManager.Properties;
using Zennevia.IO;
using Zennevia.DataVirtualization;
using System.Threading;
using Zennevia.Collections;
using Zennevia.MediaManager.IO;

namespace Zennevia.Wpf.Controls.MediaManager.ViewModels
{
    /// <summary>
    /// Explorer view model
    /// </summary>
    public class ExplorerViewModel: IExplorerViewModel, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Square size taken from the thumbnail size setting in the constructor; changed through
        /// ChildSize or UniformChildSize.
        /// </summary>
        private Size _childSize;
        /// <summary>
        /// Placeholder thumbnail shown until a file's real data loads, and restored when Recycling
        /// frees one; stays null if the resource fails to load.
        /// </summary>
        private ImageSource _defaultImage;
        /// <summary>
        /// Dispatcher of the constructing thread; publishing the collection, building the filtered
        /// view and the timer's restart work are all marshalled through it.
        /// </summary>
        private Dispatcher _dispatcher;
        private ObservableCollection<DataRefBase<IShellFile>> _fileCollection = new ObservableCollection<DataRefBase<IShellFile>>();
        /// <summary>
        /// The fill worker and dispatcher work on the view take the write lock; Recycling and the
        /// restart timer take the read lock. Recursion is allowed, so a thread already holding it
        /// can enter again without throwing.
        /// </summary>
        private System.Threading.ReaderWriterLockSlim _readWriteLockFilesCollection = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion); 
        /// <summary>
        /// Default view of FilesCollection, rebuilt after each completed fill; null until the first
        /// fill completes, which Search checks for.
        /// </summary>
        private ICollectionView _filesCollectionView;
        private ICommand _searchCommand;
        private ICommand _startDraggingCommand;
        private ICommand _addCommand;
        private string _searchText;
        private ICommand _stopProcessCommand;
        private SyncQueue<SourceExplorerChangedMessage<IShellFolder, IShellSource>> _taskQueue;
        /// <summary>
        /// One-shot timer (AutoReset is set to false in the constructor) with its interval taken
        /// from settings; each StopProcess call restarts its countdown.
        /// </summary>
        private System.Timers.Timer _timerRestart = new System.Timers.Timer(Wpf.Controls.MediaManager.Properties.Settings.Default.StopRestartTimerTime);
        private System.ComponentModel.BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Holds only the latest fill requested while the worker was busy; replayed and cleared
        /// when the running fill completes.
        /// </summary>
        private Action _lastFillCollectionRequest = null;
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ExplorerViewModel()
            : base()
        {
            _timerRestart.AutoReset = false;
            _timerRestart.Elapsed += new System.Timers.ElapsedEventHandler(TimerRestartElapsed);
            _childSize = new Size(Wpf.Controls.MediaManager.Properties.Settings.Default.ExplorerThumbnailSize, Wpf.Controls.MediaManager.Properties.Settings.Default.ExplorerThumbnailSize);
            // Captures the current thread's dispatcher, so constructing off the UI thread would
            // send all dispatcher work to the wrong thread.
            _dispatcher = Dispatcher.CurrentDispatcher;
            _taskQueue = new SyncQueue<SourceExplorerChangedMessage<IShellFolder, IShellSource>>();
            _backgroundWorker = new System.ComponentModel.BackgroundWorker();
            _backgroundWorker.DoWork += BackgroundWorkerFillCollection;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorkerFillCollectionCompleted;
            _backgroundWorker.WorkerSupportsCancellation = true;
            // A missing or unloadable resource is swallowed here, leaving _defaultImage null and
            // the placeholders without an image.
            try
            {
                // Builds a relative pack URI of the form
                // "/AssemblyName;component/Images/Settings.png", pointing at a resource in this
                // class's own assembly.
                var uriSource = new Uri(string.Format("/{0};component/{1}", typeof(ExplorerViewModel).Assembly.GetName().Name, "Images/Settings.png"), UriKind.Relative);
                _defaultImage = new BitmapImage(uriSource);
            }
            catch (Exception)
            {
            }
            // Recycling loops forever, so this occupies one pool thread for as long as the
            // instance lives.
            ThreadPool.QueueUserWorkItem(Recycling);
        }

        /// <summary>
        /// RunWorkerCompleted runs after IsBusy turns false, so the pending fill can start the
        /// worker again here. It is replayed whether or not the run saw the cancel (a small folder
        /// can finish first), then cleared so it runs once.
        /// </summary>
        private void BackgroundWorkerFillCollectionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Because FillCollection overwrites the field on every call made while busy, only the
            // most recent message is replayed.
            if (_lastFillCollectionRequest != null)
            {
                _lastFillCollectionRequest();
                _lastFillCollectionRequest = null;
            }
        }

        /// <summary>
        /// Runs on the worker thread; e.Argument is the message FillCollection passed to
        /// RunWorkerAsync.
        /// </summary>
        private void BackgroundWorkerFillCollection(object sender, DoWorkEventArgs e)
        {
            var source = e.Argument as SourceExplorerChangedMessage<IShellFolder, IShellSource>;
            // Stops thumbnail loading so that no queued work runs against the old items while the
            // list is rebuilt.
            DataVirtualization.AsyncQueueDataRef<IShellFile, IShellFile>.StopQueue();
            var filterExtension = Wpf.Controls.MediaManager.Properties.Settings.Default.FilterExtension;

            IEnumerable<IShellFile> enumerationShellFile;
            // An absent or empty extension setting lists every file; otherwise a file is kept only
            // if its Extension string is contained in that setting.
            if (filterExtension == null || filterExtension.Count == 0)
                enumerationShellFile = source.Source.GetFiles(source.Folder);
            else
                enumerationShellFile = source.Source.GetFiles(source.Folder, f => filterExtension.Contains(f.Extension));

            _readWriteLockFilesCollection.EnterWriteLock();
            var newFilesCollection = new ObservableCollection<DataRefBase<IShellFile>>();
            try
            {
                // Clearing the property while loading makes Recycling skip its pass (it checks for
                // null) and drops references to the old items before GC.Collect.
                this.FilesCollection = null;
                GC.Collect();
            }
            finally
            {
                _readWriteLockFilesCollection.ExitWriteLock();
            }

            // Items are added to newFilesCollection, which no other thread can see until it is
            // posted to the dispatcher below.
            foreach (var file in enumerationShellFile)
            {
                _readWriteLockFilesCollection.EnterWriteLock();
                try
                {
                    // Each reference starts with a placeholder File carrying the real name, so the
                    // search filter can match by name before any thumbnail loads; LoadThumbnail is
                    // the loader passed to the reference.
                    newFilesCollection.Add(new AsyncQueueIFileRef(file,
                        new File()
                        {
                            Thumbnail = new Zennevia.MediaManager.IO.Thumbnail() { BitmapSource = _defaultImage },
                            Name = file.Name,
                        }, LoadThumbnail, _dispatcher));
                    // Checked after the add, so a cancelled run has added at least one item before
                    // it stops and discards the whole collection.
                    if (_backgroundWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                }
                finally
                {

                    _readWriteLockFilesCollection.ExitWriteLock();
                }
            }

            // A cancelled run publishes nothing, and FilesCollection stays null until the fill
            // replayed by the completed handler publishes its own collection.
            if (!e.Cancel)
            {
                _dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<ObservableCollection<DataRefBase<IShellFile>>>((obj) =>
                    {
                        this.FilesCollection = obj;
                    }), newFilesCollection);
            }

            if (!e.Cancel)
            {
                // Posted at the same priority right after the previous post, so when this runs
                // FilesCollection already holds the new collection and its default view is the one
                // that gets filtered.
                _dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        _readWriteLockFilesCollection.EnterWriteLock();
                        try
                        {
                            _filesCollectionView = CollectionViewSource.GetDefaultView(this.FilesCollection);
                            // Hides anything that is not an AsyncQueueIFileRef or has no data yet;
                            // with empty search text every item that has data is shown.
                            _filesCollectionView.Filter = (obj) =>
                                {
                                    bool result = false;

                                    var item = obj as AsyncQueueIFileRef;
                                    if (item != null)
                                    {
                                        // Locking the item matches the lock Recycling takes while
                                        // resetting data, so the filter never reads a reference
                                        // midway through a reset.
                                        lock (item)
                                        {
                                            var data = item.GetData();
                                            if (data != null)
                                            {
                                                // Case-insensitive substring match, e.g. SearchText
                                                // "Beach" keeps "my_beach.jpg" because both sides
                                                // are lowered before Contains.
                                                if (!string.IsNullOrEmpty(this.SearchText))
                                                    result = data.Name.ToLower().Contains(this.SearchText.ToLower());
                                                else
                                                    result = true;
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
                    }));
            }
        }

        #endregion

        /// <summary>
        /// Notifies the property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the add command.
        /// </summary>
        /// <value>
        /// The add command.
        /// </value>
        public ICommand AddCommand
        {
            get
            {
                // Created once on first read; the setter can replace it, including with null,
                // which makes the next read create a new one.
                if (_addCommand == null)
                    _addCommand = new DelegateCommand(() => OnAddMedia());

                return _addCommand;
            }
            set
            {
                _addCommand = value;
            }
        }

        /// <summary>
        ///  Manage events for Add commmand
        /// </summary>
        protected virtual void OnAddMedia()
        {
            // Without subscribers nothing is collected and no event is raised.
            if (AddSelectedMedia != null)
            {
                var listFiles = new List<IShellFile>();
                // The foreach casts every selected item to AsyncQueueIFileRef, so an item of any
                // other DataRefBase type throws InvalidCastException.
                foreach (AsyncQueueIFileRef item in this.SelectedItems)
                {
                    var file = item.GetData();
                    listFiles.Add(file);
                }
                // An empty selection raises no event.
                if (listFiles.Count > 0)
                    AddSelectedMedia(this, new EventArgs<List<IShellFile>>(listFiles));
            }
        }

        #region Event
        public event System.EventHandler<EventArgs<List<IShellFile>>> AddSelectedMedia;
        #endregion

        /// <summary>
        /// Size of the child.
        /// </summary>
        public Size ChildSize 
        {
            get
            {
                return _childSize;
            }
            set
            {
                // Size equality compares width and height, so assigning the same dimensions raises
                // no notification.
                if (value != _childSize)
                {
                    _childSize = value;
                    PropertyChanged.Notify(() => this.ChildSize);
                }
            }
        }

        /// <summary>
        /// Gets or sets the files collection.
        /// </summary>
        /// <value>
        /// The files collection.
        /// </value>
        public ObservableCollection<DataRefBase<IShellFile>> FilesCollection 
        {
            get
            {
                return _fileCollection;
            }
            set
            {
                // Notifies on every assignment, including the null set by the fill worker.
                _fileCollection = value;
                PropertyChanged.Notify(() => this.FilesCollection);
            }
        }

        private ObservableCollection<DataRefBase<IShellFile>> _selectedItems;
        public ObservableCollection<DataRefBase<IShellFile>> SelectedItems
        {
            get
            {
                // Created on first read so bindings never see null unless the setter assigns it.
                if (_selectedItems == null)
                    _selectedItems = new ObservableCollection<DataRefBase<IShellFile>>();

                return _selectedItems;
            }
            set
            {
                _selectedItems = value;
                PropertyChanged.Notify(() => this.SelectedItems);
            }
        }

        /// <summary>
        /// First index of the visible range in the filtered view; -1 means nothing is visible,
        /// which TimerRestartElapsed checks before fetching.
        /// </summary>
        public int FirstVisibleItem 
        { 
            get;
            set;
        }

        public int LastVisibleItem
        {
            get;
            set;
        }

        public event EventHandler StartDragging;

        /// <summary>
        /// Gets or sets the search command.
        /// </summary>
        /// <value>
        /// The search command.
        /// </value>
        public ICommand SearchCommand
        {
            get
            {
                // The can-execute check rejects only the empty string; a null parameter still
                // passes.
                if (_searchCommand == null)
                    _searchCommand = new DelegateCommand<string>(Search, x => x != string.Empty);
                return _searchCommand;
            }
            set 
            {
                _searchCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets the start dragging command.
        /// </summary>
        /// <value>
        /// The start dragging command.
        /// </value>
        public ICommand StartDraggingCommand
        {
            get
            {
                if (_startDraggingCommand == null)
                    _startDraggingCommand = new DelegateCommand(OnStartDragging);
                return _startDraggingCommand;
            }
            set
            {
                _startDraggingCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        /// <value>
        /// The search text.
        /// </value>
        public string SearchText 
        {
            get
            {
                return _searchText;
            }
            set
            {
                // Only an actual change raises a notification; the filter reads this value on the
                // next view refresh.
                if (value != _searchText)
                {
                    _searchText = value;
                    PropertyChanged.Notify(() => this.SearchText);
                }           
            }
        }

        /// <summary>
        /// Gets or sets the stop process command.
        /// </summary>
        /// <value>
        /// The stop process command.
        /// </value>
        public ICommand StopProcessCommand
        {
            get
            {
                if (_stopProcessCommand == null)
                    _stopProcessCommand = new DelegateCommand<object>(StopProcess, x => true);
                return _stopProcessCommand;
            }
            set
            {
                _stopProcessCommand = value;
            }
        }

        /// <summary>
        /// Sets an uniforme width and height size for child.
        /// </summary>
        /// <value>
        /// The uniform child size.
        /// </value>
        public double UniformChildSize
        {
            get
            {
                // Reads only the width, since the setter always keeps width and height equal.
                return this.ChildSize.Width;
            }
            set
            {
                this.ChildSize = new Size(value, value);
            }
        }

        /// <summary>
        /// Search in files using text.
        /// </summary>
        /// <param name="searchText">The search text.</param>
        public void Search(string searchText)
        {
            // The argument is ignored: the refresh reapplies the filter, which reads SearchText,
            // so SearchText must already hold the text. ApplicationIdle priority lets
            // higher-priority work such as input and binding updates run first.
            _dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(
            () =>
            {
                _readWriteLockFilesCollection.EnterWriteLock();
                try
                {
                    if (_filesCollectionView != null)
                        _filesCollectionView.Refresh();
                }
                finally
                {
                    _readWriteLockFilesCollection.ExitWriteLock();
                }
            }
                ));
        }

        /// <summary>
        /// Notify observers of need to start dragging media to another place
        /// </summary>
        protected virtual void OnStartDragging()
        {
            if (StartDragging != null)
                StartDragging(this, new System.EventArgs());
        }

        /// <summary>
        /// Stops the process when called.
        /// </summary>
        /// <param name="o">The object.</param>
        public void StopProcess(object o)
        {
            // Stopping before starting restarts the countdown; e.g. with a 500 ms interval and two
            // calls 300 ms apart, the restart fires 500 ms after the second call.
            _timerRestart.Stop();
            DataVirtualization.AsyncQueueDataRef<IShellFile, IShellFile>.StopQueue();
            _timerRestart.Start();
        }

        /// <summary>
        /// Fills the collection.
        /// </summary>
        /// <param name="message">The message.</param>
        internal void FillCollection(SourceExplorerChangedMessage<IShellFolder, IShellSource> message)
        {
            // Within this class the queue is started again only in TimerRestartElapsed, which runs
            // after StopProcess arms the timer.
            DataVirtualization.AsyncQueueDataRef<IShellFile, IShellFile>.StopQueue();

            // While a fill runs it is cancelled and this request is deferred to the completed
            // handler; otherwise the fill starts at once.
            if (_backgroundWorker.IsBusy)
            {
                _backgroundWorker.CancelAsync();
                _lastFillCollectionRequest = () => _backgroundWorker.RunWorkerAsync(message);
            }
            else
                _backgroundWorker.RunWorkerAsync(message);
        }

        /// <summary>
        /// Recycles the cached thumbnails every half second.
        /// </summary>
        /// <param name="o">The o.</param>
        protected void Recycling(Object o)
        {
            // Runs on the pool thread for as long as the instance lives, one pass every 500 ms.
            while (true)
            {
                // The read lock is held for the whole pass, and any exception is swallowed with
                // the lock released in finally, so the loop keeps running.
                _readWriteLockFilesCollection.EnterReadLock();
                try
                {
                    // Null while a fill is rebuilding the list, in which case the pass does
                    // nothing.
                    if (this.FilesCollection != null)
                    {
                        // Every item is cast to AsyncQueueIFileRef; the cached ones are ordered by
                        // CachedTime, so the oldest are recycled first.
                        var cachedFiles = (from AsyncQueueIFileRef c in this.FilesCollection
                                               where c.IsCached()
                                               select c).OrderBy(c => c.CachedTime);
                        int count = 0;
                        var itemsToRecycle = cachedFiles.ToList();
                        // Nothing is freed until more items are cached than the ImagesCached
                        // setting allows.
                        if (itemsToRecycle.Count > Wpf.Controls.MediaManager.Properties.Settings.Default.ImagesCached)
                        {
                            foreach (AsyncQueueIFileRef asyncQueue in itemsToRecycle)
                            {
                                lock (asyncQueue)
                                {
                                    // References whose data is null are skipped and do not count
                                    // toward the number freed.
                                    if (asyncQueue.GetData() != null)
                                    {
                                        asyncQueue.ResetData(new File()
                                            {
                                                Thumbnail = new Zennevia.MediaManager.IO.Thumbnail() { BitmapSource = _defaultImage },
                                                Name = asyncQueue.GetData().Name,
                                            });
                                        // The item is reset before the check, so with ImagesToFree
                                        // = 3 the count runs 0 to 4 and five items are reset
                                        // before the break.
                                        if (count <= Wpf.Controls.MediaManager.Properties.Settings.Default.ImagesToFree)
                                            count++;
                                        else
                                            break;
                                    }
                                }
                            }

                            // Forces collection so the replaced bitmaps can be reclaimed right
                            // away.
                            GC.Collect();
                        }
                    }

                }
                catch (Exception)
                {
                }
                finally
                {
                    _readWriteLockFilesCollection.ExitReadLock();
                }

                System.Threading.Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Load the thumbnail of the selected file
        /// </summary>
        /// <param name="fi">The file.</param>
        /// <returns>The same file.</returns>
        private IShellFile LoadThumbnail(IShellFile fi)
        {
            // Reading BitmapSource is the only work done; the value is discarded, so the read
            // matters only for whatever the getter does, and an exception from it is swallowed.
            if (fi.Thumbnail != null)
            {
                try
                {
                    var imgSource = fi.Thumbnail.BitmapSource;
                }
                catch (Exception)
                {
                }

            }
            // Returns the same instance it was given, whether or not the read succeeded.
            return fi;
        }

        /// <summary>
        /// Timers the restart elapsed, used to restart the queue when we stop the process
        /// to avoid deadlock
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Timers.ElapsedEventArgs" /> instance containing the event data.</param>
        void TimerRestartElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Called on a timer thread; Invoke blocks that thread until the Background-priority
            // work finishes on the UI thread.
            _dispatcher.Invoke(DispatcherPriority.Background, 
                new Action(() =>
                    {
                        // While this scope is open the dispatcher does not process other
                        // operations in a nested loop, so the view cannot change under the fetch
                        // loop.
                        using (_dispatcher.DisableProcessing())
                        {
                            // Runs only for a valid visible range; otherwise the queue is not
                            // restarted and stays stopped.
                            if (LastVisibleItem >= FirstVisibleItem && FirstVisibleItem != -1)
                            {
                                // E.g. First 10 and Last 14 give Range(10, 5), which is 10 to 14;
                                // the random sort key makes the fetch order vary between runs.
                                var range = Enumerable.Range(FirstVisibleItem, LastVisibleItem - FirstVisibleItem + 1).OrderBy(n => n * n * new Random().Next());
                                _readWriteLockFilesCollection.EnterReadLock();
                                try
                                {
                                    foreach (int i in range)
                                    {
                                        // MoveCurrentToPosition returns false for positions
                                        // outside the view, so those indices are skipped.
                                        if (i >= FirstVisibleItem && i <= LastVisibleItem && _filesCollectionView.MoveCurrentToPosition(i))
                                        {
                                            var queueFileRef = _filesCollectionView.CurrentItem as AsyncQueueIFileRef;
                                            if (queueFileRef != null)
                                                queueFileRef.FetchData();
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                finally
                                {
                                    _readWriteLockFilesCollection.ExitReadLock();
                                }

                                // Runs after all fetch requests, even if an exception in the loop
                                // was swallowed.
                                DataVirtualization.AsyncQueueDataRef<IShellFile, IShellFile>.StartQueue();
                            }
                        }
                    }
                 ));
        }
    }
}
