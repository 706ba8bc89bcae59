/*
 * Code-behind for the main view. The explicit IMainView.DataContext forwards to the UserControl's
 * own DataContext, so a value set through the interface drives the WPF bindings.
 */
using System.Windows.Controls;

namespace Zennevia.Modules.Menu.Views
{
	public partial class MainView : UserControl, IMainView
	{
		public MainView()
		{
			this.InitializeComponent();
		}

	    #region IMainView Members

	    object IMainView.DataContext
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
