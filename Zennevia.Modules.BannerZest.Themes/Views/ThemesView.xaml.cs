using System;
using System.Windows.Controls;
using Zennevia.Wpf.Controls;
using Zennevia.Modules.BannerZest.Themes.ViewModels;

namespace Zennevia.Modules.BannerZest.Themes.Views
{
    /// <summary>
    /// Interaction logic for ThemesView.xaml
    /// </summary>
    public partial class ThemesView : IThemesView
    {
        /// <summary>
        /// The view model is attached through the interface.
        /// </summary>
        object IThemesView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        public ThemesView()
        {
            InitializeComponent();
        }

        protected override void OnDrop(System.Windows.DragEventArgs e)
        {
            base.OnDrop(e);
        }

        private void ListView_Drop(object sender, System.Windows.DragEventArgs e)
        {
        }

        private void TilePanel_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The binding has already set SelectedTheme; the view model announces it. A selection
            // that came from the document's own theme is announced too, and the document skips it.
            ((IThemesViewModel)DataContext).SelectionChangedCommand.Execute(null);

            // Deferred at background priority so the scroll runs after the panel has finished
            // handling the selection change and laying out, and so scrolls to the item that ends
            // up selected.
            Dispatcher.BeginInvoke(new Action(delegate
                                              {
                                                  _tile.ScrollIntoView(_tile.SelectedItem);
                                              }),
                                   System.Windows.Threading.DispatcherPriority.Background);
        }
    }
}
