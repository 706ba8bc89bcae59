/*
 * Runs DoWork handlers on a new STA background thread, then raises RunWorkerCompleted on the
 * dispatcher of the thread that built the worker. RunWorkerAsync sets IsBusy and starts the
 * thread. The thread calls OnDoWork and then, even on error, OnRunWorkerCompleted, which marshals
 * to the captured dispatcher, clears IsBusy and passes any caught exception to the completion
 * handlers. Handler lists live in two delegate fields that are updated with lock-free
 * compare-exchange loops. The public DoWork accessors also take a lock on the instance before
 * forwarding to the private _doWork event.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using System.ComponentModel;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Backgroundworker bug with sta thread in winxp...
    /// use this backgroundworker
    /// </summary>
    public class MyBackgroundWorker
    {
        private Thread _thread;
        /// <summary>
        /// Captured at construction so completion runs on the constructing thread rather than on
        /// the worker thread.
        /// </summary>
        private Dispatcher _dispacther;
        private RunWorkerCompletedEventHandler _runWorkerCompletedHandler;
        private DoWorkEventHandler _doWorkHandler;

        public MyBackgroundWorker()
        {
            // Dispatcher.CurrentDispatcher creates a dispatcher for this thread if it has none, so
            // construct the worker on the thread that should receive RunWorkerCompleted.
            this._dispacther = Dispatcher.CurrentDispatcher;
        }

        public event DoWorkEventHandler DoWork
        {
            add
            {
                lock (this)
                {
                    // Forwards to the private _doWork event, whose accessors do the actual
                    // compare-exchange update of _doWorkHandler.
                    this._doWork += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this._doWork -= value;
                }
            }
        }

        public event RunWorkerCompletedEventHandler RunWorkerCompleted
        {
            add
            {
                RunWorkerCompletedEventHandler expected;
                RunWorkerCompletedEventHandler current = this._runWorkerCompletedHandler;
                // CompareExchange returns the value it found, so a mismatch means another thread
                // changed the list in between and the combine is redone on the newer list.
                do
                {
                    expected = current;
                    RunWorkerCompletedEventHandler combined = (RunWorkerCompletedEventHandler)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange<RunWorkerCompletedEventHandler>(ref this._runWorkerCompletedHandler, combined, expected);
                }
                while (current != expected);
            }
            remove
            {
                RunWorkerCompletedEventHandler expected;
                RunWorkerCompletedEventHandler current = this._runWorkerCompletedHandler;
                do
                {
                    expected = current;
                    // Delegate.Remove yields null when the last handler goes, so the raise methods
                    // then skip the call.
                    RunWorkerCompletedEventHandler remaining = (RunWorkerCompletedEventHandler)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange<RunWorkerCompletedEventHandler>(ref this._runWorkerCompletedHandler, remaining, expected);
                }
                while (current != expected);
            }
        }

        private event DoWorkEventHandler _doWork
        {
            add
            {
                DoWorkEventHandler expected;
                DoWorkEventHandler current = this._doWorkHandler;
                do
                {
                    expected = current;
                    DoWorkEventHandler combined = (DoWorkEventHandler)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange<DoWorkEventHandler>(ref this._doWorkHandler, combined, expected);
                }
                while (current != expected);
            }
            remove
            {
                DoWorkEventHandler expected;
                DoWorkEventHandler current = this._doWorkHandler;
                do
                {
                    expected = current;
                    DoWorkEventHandler remaining = (DoWorkEventHandler)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange<DoWorkEventHandler>(ref this._doWorkHandler, remaining, expected);
                }
                while (current != expected);
            }
        }

        /// <summary>
        /// Set by RunWorkerAsync and cleared only inside the dispatched completion callback, so
        /// calling RunWorkerAsync again before completion does nothing.
        /// </summary>
        public bool IsBusy
        {
            get;
            set;
        }

        public void RunWorkerAsync()
        {
            if (!IsBusy)
            {
                IsBusy = true;

                // The thread body catches any DoWork exception so it is reported through
                // completion instead of going unhandled on the worker thread.
                this._thread = new Thread(() =>
                    {
                        Exception error = null;
                        try
                        {
                            OnDoWork();
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        finally
                        {
                            // Completion is raised even when a DoWork handler throws, with its
                            // exception as the error.
                            OnRunWorkerCompleted(error);
                        }
                    }
                );

                // Apartment state must be set before Start; STA lets DoWork handlers use objects
                // that need a single-threaded apartment.
                _thread.SetApartmentState(ApartmentState.STA);
                // A background thread does not keep the process alive at exit while work is still
                // running.
                _thread.IsBackground = true;
                _thread.Start();
            }
        }

        protected void OnDoWork()
        {
            DoWorkEventHandler handler;
            // Takes a snapshot under the same lock the public DoWork accessors take, and the
            // handlers then run outside the lock.
            lock (this)
            {
                handler = this._doWorkHandler;
            }
            if (handler != null)
            {
                // The argument is null, and the Result that handlers set is never read, because
                // completion passes a null result.
                handler(this,new DoWorkEventArgs(null));
            }
        }

        protected void OnRunWorkerCompleted(Exception error)
        {
            // This runs on the worker thread, so it shuts down that thread's own dispatcher,
            // creating one first if needed, and not the captured one.
            Dispatcher.CurrentDispatcher.InvokeShutdown();
            // Invoke is synchronous: the worker thread waits until the completion handlers finish
            // on the captured dispatcher's thread.
            _dispacther.Invoke(new Action(
                    () =>
                        {
                            IsBusy = false;
                            // Read without a lock; the accessors replace the field atomically, so
                            // this local is a consistent snapshot.
                            RunWorkerCompletedEventHandler handler = _runWorkerCompletedHandler;
                            if (handler != null)
                            {
                                // Carries the DoWork error, no result and no cancel flag.
                                handler(this, new RunWorkerCompletedEventArgs(null, error, false));
                            }
                        }
                )
            );
        }
    }   
}
