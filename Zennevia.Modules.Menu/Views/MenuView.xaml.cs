/*
 * Code-behind for the menu view. The explicit IMenuView.DataContext forwards to the UserControl's
 * own DataContext, so a value set through the interface drives the WPF bindings.
 */
using System.Windows.Controls;

namespace Zennevia.Modules.Menu.Views
{
	public partial class MenuView : UserControl, IMenuView
	{
		public MenuView()
		{
			this.InitializeComponent();
		}

	    #region IMenuView Members

	    object IMenuView.DataContext
	    {
	        get
	        {
	            return this.DataContext;
	        }
	        set
	        {
	            this.DataContext = value;
	        }
	    }

	    #endregion
	}
}
