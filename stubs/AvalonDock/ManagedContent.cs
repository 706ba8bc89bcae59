// Stand-in for AvalonDock 1.x (AvalonDock.ManagedContent): the base of documents and dockable contents, with
// Title, the active flags and their IsActiveContentChanged event, SetAsActive and Close/OnClosing. Works itself.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AvalonDock
{
    public abstract class ManagedContent : ContentControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ManagedContent));

        public event EventHandler IsActiveContentChanged;

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        internal bool IsActiveContent { get; private set; }

        public bool IsActiveDocument { get; private set; }

        /// <summary>
        /// Selects the content in its pane and makes it the manager's active content (and active
        /// document for a document). Every flag is set before any event is raised, so handlers see
        /// all contents in step. Without a manager above the pane only this content's flags change;
        /// a content outside a pane is left as it is and raises no event.
        /// </summary>
        public void SetAsActive()
        {
            Pane pane = Parent as Pane;
            if (pane == null)
            {
                return;
            }

            pane.SelectedItem = this;
            DockingManager manager = pane.GetManager();

            ManagedContent previous = null;
            if (manager != null)
            {
                previous = manager.ActiveContent;
                manager.ActiveContent = this;
                if (this is DocumentContent)
                {
                    if (manager.ActiveDocument != null)
                    {
                        manager.ActiveDocument.IsActiveDocument = false;
                    }
                    manager.ActiveDocument = this;
                }
            }

            bool previousChanged = previous != null && previous != this && previous.IsActiveContent;
            if (previousChanged)
            {
                previous.IsActiveContent = false;
            }
            bool changed = !IsActiveContent;
            IsActiveContent = true;
            if (this is DocumentContent)
            {
                IsActiveDocument = true;
            }

            if (previousChanged)
            {
                previous.RaiseIsActiveContentChanged();
            }
            if (changed)
            {
                RaiseIsActiveContentChanged();
            }
        }

        /// <summary>
        /// Runs OnClosing; unless a handler cancels, the content leaves its pane.
        /// </summary>
        public bool Close()
        {
            CancelEventArgs e = new CancelEventArgs();
            OnClosing(e);
            if (e.Cancel)
            {
                return false;
            }

            Pane pane = Parent as Pane;
            if (pane != null)
            {
                pane.Items.Remove(this);
            }
            return true;
        }

        protected virtual void OnClosing(CancelEventArgs e)
        {
        }

        /// <summary>
        /// Called by the pane before the content leaves it: the flags are cleared without an event,
        /// because the content no longer has the pane its handlers look for.
        /// </summary>
        internal void Deactivate(DockingManager manager)
        {
            if (manager != null)
            {
                if (manager.ActiveContent == this)
                {
                    manager.ActiveContent = null;
                }
                if (manager.ActiveDocument == this)
                {
                    manager.ActiveDocument = null;
                }
            }
            IsActiveContent = false;
            IsActiveDocument = false;
        }

        private void RaiseIsActiveContentChanged()
        {
            if (IsActiveContentChanged != null)
            {
                IsActiveContentChanged(this, EventArgs.Empty);
            }
        }
    }
}
