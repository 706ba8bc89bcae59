using System.Windows;
using System.Windows.Controls;

namespace Zennevia.Flash {
	/// <summary>
	/// Interaction logic for FlashPlayerPreferences.xaml
	/// </summary>
	public partial class FlashPlayerPreferences : UserControl {
		public FlashPlayerPreferences() {
			this.InitializeComponent();

			// Insert code required on object creation below this point.
			this.DataContext = new FlashPlayer();
		}
	}
}
