using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
    /// <summary>
    /// Background worker running its work on an STA thread
    /// </summary>
    public class STABackgroundWorker
    {
        private Thread th;
        private event DoWorkEventHandler _doWork;
        private Dispatcher _dispacther;


        public STABackgroundWorker()
        {
            // Captures the application's dispatcher when there is one, else the creating thread's,
            // so completion is reported on the UI thread.
            _dispacther = System.Windows.Application.Current != null ? System.Windows.Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// DoWorkEvent
        /// </summary>
        public event DoWorkEventHandler DoWork
        {
            add
            {
                // Guards the handler list shared by subscribers and the worker thread that copies
                // it in OnDoWork.
                lock (this)
                {
                    _doWork += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _doWork -= value;
                }
            }
        }

        /// <summary>
        /// RunWorkerCompletedEvent
        /// </summary>
        public event RunWorkerCompletedEventHandler RunWorkerCompleted;

        public bool IsBusy { get; set; }

        public void RunWorkerAsync()
        {
            RunWorkerAsync(null);
        }

        public void RunWorkerAsync(object param)
        {
            // A call made while busy is silently ignored and never queued.
            if (!IsBusy)
            {
                IsBusy = true;
                // Completion runs in finally, so RunWorkerCompleted is raised and IsBusy cleared
                // even when the work throws; the exception is passed to the handler as Error.
                th = new Thread(() =>
                {
                    Exception error = null;
                    try
                    {
                        OnDoWork(param);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        OnRunWorkerCompleted(error);
                    }
                });
                // Must be set before Start; STA is needed for work that uses WPF objects.
                th.SetApartmentState(System.Threading.ApartmentState.STA);
                th.IsBackground = true;
                th.Start();
            }
        }

        protected void OnDoWork(object param)
        {
            DoWorkEventHandler handler;
            lock (this)
            {
                handler = _doWork;
            }
            if (handler != null)
            {
                handler(this, new DoWorkEventArgs(param));
            }
        }

        protected void OnRunWorkerCompleted(Exception error)
        {
            // Runs on the worker thread and stops only that thread's dispatcher, which exists if
            // the work created or used one.
            Dispatcher.CurrentDispatcher.InvokeShutdown();
            // Invoke blocks the worker until the handler finishes on the creating thread, so
            // IsBusy clears there.
            _dispacther.Invoke(new System.Action(delegate()
            {

                IsBusy = false;
                RunWorkerCompletedEventHandler handler = RunWorkerCompleted;
                if (handler != null)
                {
                    handler(this, new RunWorkerCompletedEventArgs(null, error, false));
                }
            }), new object[0]);
        }
    }
}
