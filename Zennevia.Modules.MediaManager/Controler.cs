/*
 * Extends the shared media manager controller so that explorer view-model events reach other
 * modules through the event aggregator. A drag start is published as a StartDraggingEvent, and
 * adding selected media is published as an "Add" ActionEvent that carries the chosen shell files.
 */
using System;
using Zennevia.Composite.Infrastructure;
using Zennevia.Wpf.Controls.MediaManager.ViewModels;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Events;

namespace Zennevia.Modules.MediaManager
{
    public class Controler : Zennevia.Wpf.Controls.MediaManager.Controler
    {
        #region Members
        private IEventAggregator _eventAggregator;
        #endregion

        public Controler(IEventAggregator eventAggregator, ISourcesExplorerViewModel sourceVM, IExplorerViewModel explorerVM)
            : base(sourceVM, explorerVM)
        {
            _eventAggregator = eventAggregator;
            // Both handlers are attached to the view models exposed by the base class, after the
            // base constructor has received them.
            ExplorerViewModel.AddSelectedMedia += new EventHandler<Events.EventArgs<System.Collections.Generic.List<Zennevia.IO.IShellFile>>>(explorerVM_AddSelectedMedia);
            ExplorerViewModel.StartDragging += new EventHandler(explorerVM_StartDragging);

            // For getting the focus automatically
            SourcesExplorerViewModel.Refresh();
        }

        void explorerVM_StartDragging(object sender, EventArgs e)
        {
            // The empty string carries no data; subscribers only learn that a drag began.
            _eventAggregator.GetEvent<StartDraggingEvent>().Publish(string.Empty);
        }


        /// <summary>
        /// The List from the explorer is passed as the IList parameter that ActionEvent
        /// subscribers, such as the menu, expect.
        /// </summary>
        void explorerVM_AddSelectedMedia(object sender, Events.EventArgs<System.Collections.Generic.List<Zennevia.IO.IShellFile>> e)
        {
            // Publish an action to the Menu
            _eventAggregator.GetEvent<ActionEvent<System.Collections.Generic.IList<Zennevia.IO.IShellFile>>>().Publish(new ActionMessage<System.Collections.Generic.IList<Zennevia.IO.IShellFile>>() { Type = "Add", Param = e.Value });
        }


    }
}
