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
        private Thread th;
        private Dispatcher _dispacther;
        private RunWorkerCompletedEventHandler _runWorkerCompletedHandler;
        private DoWorkEventHandler _doWorkHandler;

        public MyBackgroundWorker()
        {
            // Captures the dispatcher of the constructing thread, so create this on the thread
            // that should receive RunWorkerCompleted.
            this._dispacther = Dispatcher.CurrentDispatcher;
        }

        public event DoWorkEventHandler DoWork
        {
            add
            {
                lock (this)
                {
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
                RunWorkerCompletedEventHandler handler2;
                RunWorkerCompletedEventHandler handler = this._runWorkerCompletedHandler;
                do
                {
                    handler2 = handler;
                    RunWorkerCompletedEventHandler handler3 = (RunWorkerCompletedEventHandler)Delegate.Combine(handler2, value);
                    // Lock-free swap: retries if another thread changed the handler list between
                    // the read and the exchange.
                    handler = Interlocked.CompareExchange<RunWorkerCompletedEventHandler>(ref this._runWorkerCompletedHandler, handler3, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                RunWorkerCompletedEventHandler handler2;
                RunWorkerCompletedEventHandler handler = this._runWorkerCompletedHandler;
                do
                {
                    handler2 = handler;
                    RunWorkerCompletedEventHandler handler3 = (RunWorkerCompletedEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange<RunWorkerCompletedEventHandler>(ref this._runWorkerCompletedHandler, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        private event DoWorkEventHandler _doWork
        {
            add
            {
                DoWorkEventHandler handler2;
                DoWorkEventHandler handler = this._doWorkHandler;
                do
                {
                    handler2 = handler;
                    DoWorkEventHandler handler3 = (DoWorkEventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange<DoWorkEventHandler>(ref this._doWorkHandler, handler3, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                DoWorkEventHandler handler2;
                DoWorkEventHandler handler = this._doWorkHandler;
                do
                {
                    handler2 = handler;
                    DoWorkEventHandler handler3 = (DoWorkEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange<DoWorkEventHandler>(ref this._doWorkHandler, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        public bool IsBusy
        {
            get;
            set;
        }

        public void RunWorkerAsync()
        {
            // A call while a job is still running is ignored; IsBusy is cleared only on the
            // captured dispatcher after completion.
            if (!IsBusy)
            {
                IsBusy = true;

                this.th = new Thread(() =>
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

                // STA lets DoWork handlers create WPF components; a background thread does not
                // keep the process alive.
                th.SetApartmentState(ApartmentState.STA);
                th.IsBackground = true;
                th.Start();
            }
        }

        protected void OnDoWork()
        {
            DoWorkEventHandler _doWork;
            lock (this)
            {
                _doWork = this._doWorkHandler;
            }
            if (_doWork != null)
            {
                // The argument is always null, and any Result a handler sets is discarded.
                _doWork(this,new DoWorkEventArgs(null));
            }
        }

        protected void OnRunWorkerCompleted(Exception error)
        {
            // Runs on the worker thread, shutting down that thread's own dispatcher before it
            // exits.
            Dispatcher.CurrentDispatcher.InvokeShutdown();
            // Invoke is synchronous, so the worker thread waits until the completion handlers
            // finish.
            _dispacther.Invoke(new Action(
                    () =>
                        {
                            IsBusy = false;
                            // Read once so a concurrent removal cannot null it between the check
                            // and the call.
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
