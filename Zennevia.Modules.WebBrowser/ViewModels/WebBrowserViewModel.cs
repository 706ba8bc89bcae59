using System;
using System.ComponentModel;
using Zennevia.Modules.WebBrowser.Views;
using Zennevia.Wpf.Controls;
using Zennevia.Wpf.Events;

namespace Zennevia.Modules.WebBrowser.ViewModels
{
    /// <summary>
    /// A page shown by a WebBrowserView. Script calls go through the view that shows the page, on
    /// its thread; with no view, a call returns a null Result.
    /// </summary>
    public class WebBrowserViewModel : IWebBrowserViewModel, INotifyPropertyChanged
    {
        private string _source;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Source
        {
            get { return _source; }
            set
            {
                _source = value;
                PropertyChanged.Notify(() => Source);
            }
        }

        /// <summary>
        /// The object the page reaches as window.external.
        /// </summary>
        public object ObjectForScripting { get; set; }

        /// <summary>
        /// The view showing this page; set by the view when it takes this view model.
        /// </summary>
        internal WebBrowserView View { get; set; }

        public void InvokeScript(IScript script)
        {
            WebBrowserView view = View;
            if (view == null)
            {
                script.Result = null;
                return;
            }

            script.Result = view.Dispatcher.Invoke(new Func<object>(() => view.InvokeScript(script.ScriptName, script.Params)));
        }

        public void Refreshed()
        {
            WebBrowserView view = View;
            if (view != null)
            {
                view.Dispatcher.Invoke(new Action(view.Navigate));
            }
        }
    }
}
