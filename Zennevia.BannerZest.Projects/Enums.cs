/*
 * Value sets for the publish settings' media viewer and target URL properties.
 */
namespace Zennevia.BannerZest.Projects
{
    public enum MediasViewerType
    {
        None,
        LightBox,
        ShadowBox
    }
    public enum TargetURLEnum
    {
        Top,
        Blank,
        Self,
        Parent,
        AskJS,
        TellJS,
    }

}
