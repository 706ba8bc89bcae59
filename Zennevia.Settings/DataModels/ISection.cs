/*
 * Content control grouping child controls, with an expanded or collapsed state.
 */
namespace Zennevia.Settings.DataModels
{
    public interface ISection : IContentControl
    {
        bool IsExpanded
        {
            get;
            set;
        }
    }
}
