/*
 * Contract for a content control whose children are choices, exposing the chosen child.
 */
namespace Zennevia.Settings.DataModels
{
    public interface IPopupButton : IContentControl
    {
        IControl SelectedItem
        {
            get;
            set;
        }
        string SelectedValue
        {
            get;
            set;
        }
    }
}
