using System.Windows;
using System.Windows.Controls;
using Zennevia.Wpf.MVVM;

namespace Zennevia.Modules.Medias.Views
{
    /// <summary>
    /// Interaction logic for MediasView.xaml: the medias list with its order, wipe and audio
    /// buttons.
    /// </summary>
    public partial class MediasView : UserControl, IMediasView
    {
        public MediasView()
        {
            InitializeComponent();
            DataContextChanged += MediasViewDataContextChanged;
        }

        /// <summary>
        /// The view model's command bindings (delete, open, media action) join the view's, so the
        /// routed commands of the list items reach the view model.
        /// </summary>
        private void MediasViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BaseViewModel viewModel = e.NewValue as BaseViewModel;
            if (viewModel != null)
                CommandBindings.AddRange(viewModel.CommandBindings);
        }
    }
}
