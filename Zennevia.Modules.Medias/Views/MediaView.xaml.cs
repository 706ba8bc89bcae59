/*
 * Toggles the template of the "presenter" element between the read-only and edit templates on each
 * left click. Dragging something onto the control forces the read-only template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zennevia.Modules.Medias.Views
{
    /// <summary>
    /// Interaction logic for MediaView.xaml
    /// </summary>
    public partial class MediaView : UserControl
    {
        /// <summary>
        /// True means the edit template is assumed to be showing, so the next click switches to
        /// read-only; it starts as true.
        /// </summary>
        public bool _editMode = true;
        
        public MediaView()
        {
            InitializeComponent();
        }

        private void ContentPresenter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            presenter.Focus();
            if (_editMode)
                presenter.ContentTemplate = (DataTemplate)FindResource("ReadOnlyTemplate");
            else
                presenter.ContentTemplate = (DataTemplate)FindResource("EditTemplate");

            _editMode = !_editMode;
        }

        private void UserControl_DragEnter(object sender, DragEventArgs e)
        {
            // Dragging can only leave edit mode, never enter it.
            if (_editMode)
            {
                presenter.ContentTemplate = (DataTemplate)FindResource("ReadOnlyTemplate");
                _editMode = !_editMode;
            }
        }
    }
}
