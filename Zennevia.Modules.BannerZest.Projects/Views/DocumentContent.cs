/*
 * Adds a bindable IsActive dependency property to an AvalonDock document and keeps it in step with
 * the dock's own active document. Setting IsActive to true makes the document active through
 * SetAsActive, while setting it to false does nothing to the dock. When the dock changes its
 * active content, each document under the same manager gets IsActive copied from IsActiveDocument,
 * so a binding sees the change.
 */
using System;
using System.ComponentModel;
using System.Windows;
using AvalonDock;


namespace Zennevia.Modules.BannerZest.Projects.Views
{
    public class DocumentContent : AvalonDock.DocumentContent
    {
        /// <summary>
        /// Defaults to false, and IsActivePropertyChanged runs on each change of value.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive",
            typeof(bool), typeof(DocumentContent), new UIPropertyMetadata(false, IsActivePropertyChanged));

        public DocumentContent() {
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
        /// The document is made active before the base close runs, so it is the current document
        /// while later close handlers, such as the save prompt in MainView, run.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            base.SetAsActive();
            base.OnClosing(e);
        }

        private static void IsActivePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DocumentContent dCur = d as DocumentContent;
            bool newValue = (bool)e.NewValue;
            if (newValue) {
                dCur.SetAsActive();
            }
        }

        private void OnIsActiveContext(object sender, EventArgs e) {
            // A document outside a document pane, or under no manager, has no documents to resync.
            DocumentPane dparent = this.Parent as DocumentPane;
            DockingManager manager = dparent != null ? dparent.GetManager() : null;
            if (manager == null) {
                return;
            }
            foreach (var dc in manager.Documents) {
                DocumentContent documentContent = dc as DocumentContent;
                if (documentContent.IsActive != documentContent.IsActiveDocument) {
                    documentContent.IsActive = documentContent.IsActiveDocument;
                }
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "IsActiveDocument" && this.IsActive != base.IsActiveDocument) {
                this.IsActive = base.IsActiveDocument;
            }
        }
    }
}
