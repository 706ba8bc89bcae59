using System;
using System.ComponentModel;
using System.Windows;
using AvalonDock;
using Zennevia.Modules.Projects.ViewModels;


namespace Zennevia.Modules.Projects.Views
{
    /// <summary>
    /// Document that exposes its active state as a bindable IsActive dependency property, kept in
    /// step with the dock manager's own active document. Closing it from its pane asks its view
    /// model to close, and the controller then removes the view.
    /// </summary>
    public class ActiveDocumentContent : AvalonDock.DocumentContent
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive",
            typeof(bool), typeof(ActiveDocumentContent), new UIPropertyMetadata(false, IsActivePropertyChanged));

        public ActiveDocumentContent() {
            base.IsActiveContentChanged += this.OnIsActiveContext;
        }

        public bool IsActive {
            get {
                return (bool)this.GetValue(IsActiveProperty);
            }
            set {
                base.SetValue(IsActiveProperty, value);
            }
        }

        /// <summary>
        /// Activates the document before closing so closing handlers run against this document as
        /// the active one. The pane keeps the document: the view model's closing command lets the
        /// controller remove the view.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            base.SetAsActive();
            base.OnClosing(e);
            IProjectViewModel viewModel = this.DataContext as IProjectViewModel;
            if (viewModel != null) {
                e.Cancel = true;
                viewModel.ClosingCommand.Execute(null);
            }
        }

        /// <summary>
        /// Only a change to true acts; setting IsActive to false does not deactivate the document.
        /// </summary>
        private static void IsActivePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ActiveDocumentContent dCur = d as ActiveDocumentContent;
            bool newValue = (bool)e.NewValue;
            if (newValue) {
                dCur.SetAsActive();
            }
        }

        /// <summary>
        /// When any document's activation changes, every document in the manager is resynced, so
        /// the one that lost activation sees IsActive go false too.
        /// </summary>
        private void OnIsActiveContext(object sender, EventArgs e) {
            // A document outside a document pane, or under no manager, has no documents to resync.
            DocumentPane dparent = this.Parent as DocumentPane;
            DockingManager manager = dparent != null ? dparent.GetManager() : null;
            if (manager == null) {
                return;
            }
            foreach (var dc in manager.Documents) {
                ActiveDocumentContent documentContent = dc as ActiveDocumentContent;
                // Writing only on a difference avoids re-entering IsActivePropertyChanged, which
                // would call SetAsActive again.
                if (documentContent.IsActive != documentContent.IsActiveDocument) {
                    documentContent.IsActive = documentContent.IsActiveDocument;
                }
            }
        }
    }
}
