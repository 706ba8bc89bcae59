using System.Collections.ObjectModel;

namespace Zennevia.Modules.ToolBar.ViewModels
{
    /// <summary>
    /// What the toolbar view binds to: the tools at each position and the update progress.
    /// </summary>
    public interface IToolBarViewModel
    {
        ObservableCollection<object> LeftTools { get; }

        ObservableCollection<object> CenterTools { get; }

        ObservableCollection<object> RightTools { get; }

        double Progress { get; set; }

        double Maximum { get; set; }

        string StateText { get; set; }

        string ProgressText { get; set; }

        bool UpdateInProgress { get; set; }
    }
}
