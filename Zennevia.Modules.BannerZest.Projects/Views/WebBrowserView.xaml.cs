/*
 * Shows a project's page in a hosted web browser, beside a miniature list, a popup and a crop
 * control, and links the page to the document's BnzProjectViewModel. On a DataContext change it
 * moves its property subscription and the view model's View link to the new view model and
 * navigates, and later Source changes navigate again. A size change while the drop grid is hidden
 * hides the browser border, and a 500 ms timer restored on the UI thread redraws the browser and
 * shows it again. Dispose tears down the timer, the browser and the crop control.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Zennevia.Wpf.Behaviors;
using Zennevia.Wpf.Drawing.Cropping;
using Microsoft.Practices.Composite.Events;
using Unity;
using Zennevia.Modules.BannerZest.Projects.ViewModels;


namespace Zennevia.Modules.BannerZest.Projects.Views
{
    public partial class WebBrowserView : UserControl, IView, IDisposable
    {
        private bool disposed;
        /// <summary>
        /// Each size change restarts this timer, so the redraw comes 500 ms after the last change;
        /// Elapsed is raised on a thread-pool thread.
        /// </summary>
        private Timer invalidateTimer = new Timer(500);
        /// <summary>
        /// The document's view model, whose page this view shows.
        /// </summary>
        private BnzProjectViewModel viewModel;

        public WebBrowserView() {
            this.InitializeComponent();

            // LayoutUpdated is an EventHandler, so this binds the overload taking EventArgs, not
            // the one taking SizeChangedEventArgs.
            this.webBrowser.LayoutUpdated += this.OnLayoutUpdated;
            this.invalidateTimer.Elapsed += new ElapsedEventHandler(this.OnWebBrowserExInvalidateVisual);
        }

        private void OnLayoutUpdated(object sender, EventArgs e) {
        }

        /// <summary>
        /// Stop then Start restarts the 500 ms count, so size changes at 0, 200 and 400 ms give one
        /// redraw at about 900 ms, and the border stays hidden until then.
        /// </summary>
        private void OnLayoutUpdated(object sender, SizeChangedEventArgs e) {
            if (!this.dropGrid.IsVisible) {
                this.browserBorder.Visibility = Visibility.Hidden;
                this.invalidateTimer.Stop();
                this.invalidateTimer.Start();
            }
        }

        /// <summary>
        /// A second call finds disposed set and does nothing.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Marks the drag as not droppable here and opens the miniature popup.
        /// </summary>
        public void OnDragOverEvent(object sender, DragEventArgs e) {
            e.Effects = DragDropEffects.None;
            this.miniaturePopup.IsOpen = true;
        }

        private void OnNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e) {
        }

        /// <summary>
        /// Takes the document's view model: the page reaches it as window.external, its Source is
        /// navigated to in code (the browser's Source is not bindable) and its script calls run
        /// here.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // The old view model loses View only if it still points here, so one already taken by
            // another view keeps that link.
            if (this.viewModel != null) {
                this.viewModel.PropertyChanged -= this.OnViewModelPropertyChanged;
                if (this.viewModel.View == this) {
                    this.viewModel.View = null;
                }
            }
            // A DataContext of any other type leaves viewModel null, so nothing is subscribed and
            // the browser keeps its previous ObjectForScripting.
            this.viewModel = this.DataContext as BnzProjectViewModel;
            if (this.viewModel != null) {
                this.viewModel.View = this;
                this.viewModel.PropertyChanged += this.OnViewModelPropertyChanged;
                this.webBrowser.ObjectForScripting = this.viewModel;
                this.Navigate();
            }
        }

        /// <summary>
        /// Only the first load navigates; a view shown again keeps its page.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e) {
            if (this.webBrowser != null && this.webBrowser.Source == null) {
                this.Navigate();
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "Source") {
                this.Navigate();
            }
        }

        /// <summary>
        /// A crop button hands its action (its Tag) to the crop control through the view model;
        /// Empty first, since the control acts only when the action changes.
        /// </summary>
        private void OnCropActionClick(object sender, RoutedEventArgs e) {
            this.viewModel.CropAction = CropAction.Empty;
            this.viewModel.CropAction = (CropAction)((Button)sender).Tag;
        }

        /// <summary>
        /// Loads the view model's Source; nothing while the view is not loaded, has no source or
        /// its browser was disposed.
        /// </summary>
        internal void Navigate() {
            // new Uri throws UriFormatException for a relative or malformed Source.
            if (this.IsLoaded && this.webBrowser != null && this.viewModel != null && !string.IsNullOrEmpty(this.viewModel.Source)) {
                this.webBrowser.Navigate(new Uri(this.viewModel.Source));
            }
        }

        /// <summary>
        /// Runs a function of the page; null once the browser was disposed.
        /// </summary>
        internal object InvokeScript(string scriptName, object[] args) {
            return this.webBrowser == null ? null : this.webBrowser.InvokeScript(scriptName, args);
        }

        /// <summary>
        /// Unregisters the browser's keyboard site and removes it from the grid before blanking and
        /// disposing it. Nulling webBrowser is what the null checks in Navigate, InvokeScript and
        /// the redraw test, and disposing false only sets the flag.
        /// </summary>
        private void Dispose(bool disposing) {
            if (!this.disposed) {
                if (disposing) {
                    this.invalidateTimer.Stop();
                    this.invalidateTimer.Dispose();
                    IKeyboardInputSite keyboardInputSite = ((IKeyboardInputSink)this.webBrowser).KeyboardInputSite;
                    if (keyboardInputSite != null) {
                        keyboardInputSite.Unregister();
                    }
                    this.browserHostGrid.Children.Remove(this.webBrowser);
                    this.webBrowser.Source = new Uri("about:blank");
                    this.webBrowser.Dispose();
                    this.webBrowser = null;
                    GC.Collect();
                    this.cropControl.Dispose();
                    this.cropControl = null;
                }
                this.disposed = true;
            }
        }

        private void OnWebBrowserPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) {
        }

        private void OnWebBrowserDragEnter(object sender, DragEventArgs e) {
            Point pcurrent = e.GetPosition(sender as IInputElement);
            DropTargetHelper.DragEnter(Window.GetWindow(sender as DependencyObject), e.Data, pcurrent, e.Effects);
        }

        private void OnWebBrowserDragOver(object sender, DragEventArgs e) {
            Point pcurrent = e.GetPosition(sender as IInputElement);
            DropTargetHelper.DragOver(pcurrent, e.Effects);
        }

        private void OnWebBrowserDrop(object sender, DragEventArgs e) {
            e.Effects = DragDropEffects.Copy;
            DependencyObject dsender = sender as DependencyObject;
            Point pcurrent = e.GetPosition(dsender as IInputElement);
            DropTargetHelper.Drop(e.Data, pcurrent, e.Effects);
            // Copies go in from index Count - 1 onward, one index further per copy. With five
            // items and the text "1;3", item 1 goes to index 4, then item 3 to index 5.
            int ipos = this.miniatureList.Items.Count - 1;
            if (e.Data.GetDataPresent(DataFormats.Text)) {
                string str = (string)e.Data.GetData(DataFormats.Text);
                // Empty tokens, as from ";;" or a trailing ";", are skipped.
                foreach (string strToken in str.Split(new char[] { ';' })) {
                    int indexDrag;
                    // A token that is not an integer, such as text dragged from another
                    // application, or an index outside the list is skipped.
                    if (strToken != string.Empty && int.TryParse(strToken, out indexDrag)) {
                        IList dragSource = this.miniatureList.Items;
                        if (dragSource != null && indexDrag >= 0 && indexDrag < dragSource.Count) {
                            object itemToDrag = dragSource[indexDrag];
                            DragDropBehavior.Helper.AddItem(this.miniatureList, itemToDrag, ipos);
                            ipos++;
                            if (indexDrag >= ipos) {
                                indexDrag++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clearing StaysOpen lets the popup close once input goes outside it; entering sets it
        /// back.
        /// </summary>
        private void OnMouseLeave_PopupMiniature(object sender, DragEventArgs e) {
            this.miniaturePopup.StaysOpen = false;
        }

        private void OnMouseEnter_PopupMiniature(object sender, DragEventArgs e) {
            this.miniaturePopup.StaysOpen = true;
        }

        private void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            this.tabControl.Focus();
        }

        /// <summary>
        /// A drop on the popup also lets it close.
        /// </summary>
        private void OnPopupPreviewDrop(object sender, DragEventArgs e) {
            this.miniaturePopup.StaysOpen = false;
        }

        object IView.DataContext {
            get {
                return DataContext;
            }
            set {
                DataContext = value;
            }
        }

        /// <summary>
        /// Stopping keeps this AutoReset timer from firing again. The redraw is invoked
        /// synchronously on the dispatcher, since the browser and border belong to the UI thread.
        /// </summary>
        private void OnWebBrowserExInvalidateVisual(object sender, ElapsedEventArgs e) {
            this.invalidateTimer.Stop();
            this.Dispatcher.Invoke(new Action(this.OnWebBrowserExInvalidateVisual));
        }

        private void OnWebBrowserExInvalidateVisual() {
            // After Dispose webBrowser is null and the border stays hidden.
            if (this.webBrowser != null) {
                this.webBrowser.InvalidateVisual();
                this.browserBorder.Visibility = Visibility.Visible;
            }
        }
    }
}
