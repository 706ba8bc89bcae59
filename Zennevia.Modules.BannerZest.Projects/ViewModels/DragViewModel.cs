/*
 * Holds one image for binding and raises PropertyChanged for Image on every set, even when the new
 * value equals the old one.
 */
using Zennevia.Wpf.Events;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Media;


namespace Zennevia.Modules.BannerZest.Projects.ViewModels
{
    public class DragViewModel : IDragViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        private ImageSource image;

        public DragViewModel() {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ImageSource Image {
            get {
                return this.image;
            }
            set {
                this.image = value;
                // The property is named by a lambda rather than a string literal.
                NotifyPropertyChangedExtensions.Notify(this.PropertyChanged, () => this.Image);
            }
        }
    }
}
