using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;

namespace Zennevia.DataVirtualization
{
    /// <summary>
    /// Data reference that shows a placeholder until <see cref="FetchData"/> is called, then loads
    /// the real data on a worker thread and sets it on the dispatcher. All references of the same
    /// type share one queue and one worker, in request order; the queue can be paused with
    /// <see cref="StopQueue"/>, which also drops the pending requests, and resumed with
    /// <see cref="StartQueue"/>.
    /// </summary>
    /// <typeparam name="TIn">The type of the item to load from.</typeparam>
    /// <typeparam name="TOut">The type of the loaded data.</typeparam>
    public class AsyncQueueDataRef<TIn, TOut> : DataRefBase<TOut>
    {
        private static readonly object s_lock = new object();
        private static readonly Queue<AsyncQueueDataRef<TIn, TOut>> s_queue = new Queue<AsyncQueueDataRef<TIn, TOut>>();
        private static bool s_isRunning = true;
        private static Thread s_worker;

        private readonly TIn _item;
        private readonly Func<TIn, TOut> _loader;
        private readonly Dispatcher _dispatcher;

        private TOut _data;
        private bool _isCached;
        private bool _isQueued;
        private DateTime _cachedTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncQueueDataRef{TIn, TOut}"/> class.
        /// </summary>
        /// <param name="item">The item to load from.</param>
        /// <param name="placeholder">The data shown until the load has completed.</param>
        /// <param name="loader">The loader, called on the worker thread.</param>
        /// <param name="dispatcher">The dispatcher the loaded data is set on.</param>
        public AsyncQueueDataRef(TIn item, TOut placeholder, Func<TIn, TOut> loader, Dispatcher dispatcher)
        {
            _item = item;
            _data = placeholder;
            _loader = loader;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Gets the time the loaded data was set.
        /// </summary>
        public DateTime CachedTime
        {
            get { return _cachedTime; }
        }

        /// <summary>
        /// Returns the loaded data, or the placeholder while it is not loaded.
        /// </summary>
        public override TOut GetData()
        {
            return _data;
        }

        /// <summary>
        /// Returns true once the loaded data is set, until <see cref="ResetData"/>.
        /// </summary>
        public bool IsCached()
        {
            return _isCached;
        }

        /// <summary>
        /// Queues the load, unless the data is already loaded or queued.
        /// </summary>
        public void FetchData()
        {
            lock (s_lock)
            {
                if (_isCached || _isQueued)
                {
                    return;
                }

                _isQueued = true;
                s_queue.Enqueue(this);

                if (s_worker == null)
                {
                    s_worker = new Thread(ProcessQueue);
                    s_worker.IsBackground = true;
                    // Shell thumbnails are read through COM, which wants a single-threaded apartment.
                    s_worker.SetApartmentState(ApartmentState.STA);
                    s_worker.Start();
                }

                Monitor.PulseAll(s_lock);
            }
        }

        /// <summary>
        /// Puts a placeholder back in place of the loaded data, so a later
        /// <see cref="FetchData"/> loads it again.
        /// </summary>
        /// <param name="placeholder">The placeholder.</param>
        public void ResetData(TOut placeholder)
        {
            lock (s_lock)
            {
                _data = placeholder;
                _isCached = false;
                _cachedTime = DateTime.MinValue;
            }
            OnPropertyChanged("Data");
        }

        /// <summary>
        /// Pauses the queue and drops the pending loads. A load already running completes.
        /// </summary>
        public static void StopQueue()
        {
            lock (s_lock)
            {
                s_isRunning = false;
                foreach (AsyncQueueDataRef<TIn, TOut> pending in s_queue)
                {
                    pending._isQueued = false;
                }
                s_queue.Clear();
            }
        }

        /// <summary>
        /// Resumes the queue.
        /// </summary>
        public static void StartQueue()
        {
            lock (s_lock)
            {
                s_isRunning = true;
                Monitor.PulseAll(s_lock);
            }
        }

        private static void ProcessQueue()
        {
            while (true)
            {
                AsyncQueueDataRef<TIn, TOut> next;
                lock (s_lock)
                {
                    while (!s_isRunning || s_queue.Count == 0)
                    {
                        Monitor.Wait(s_lock);
                    }
                    next = s_queue.Dequeue();
                }
                next.Load();
            }
        }

        private void Load()
        {
            TOut data = _loader(_item);
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                lock (s_lock)
                {
                    _data = data;
                    _isQueued = false;
                    _isCached = true;
                    _cachedTime = DateTime.Now;
                }
                OnPropertyChanged("Data");
            }));
        }
    }
}
