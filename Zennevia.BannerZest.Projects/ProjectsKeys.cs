namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Represents keys used in PList.xml projects files.
    /// </summary>
    public static class ProjectsKeys
    {
        /// <summary>
        /// Document ID key in project.
        /// </summary>
        public const string DocumentId = "AFBZDocumentId";
        
        /// <summary>
        /// Media array key in project.
        /// </summary>
        public const string MediaArray = "AFBZMediaArray";
        
        /// <summary>
        /// Theme ID key in project.
        /// </summary>
        public const string ThemeId = "AFBZThemeId";

        /// <summary>
        /// Theme settings key.
        /// </summary>
        public const string ThemesSettings = "AFBZParameters";

        /// <summary>
        /// Publish settings key.
        /// </summary>
        public const string PublishSettings = "AFBZPublishSettings";
        
        /// <summary>
        /// Publish server key.
        /// </summary>
        public const string PublishServer = "AFBZPublishServer";

        /// <summary>
        /// Publish local folder key.
        /// </summary>
        public const string PublishLocalFolder = "AFBZPublishLocalFolder";

        /// <summary>
        /// Key of Project audio infos
        /// </summary>
        public const string AudioFile = "audioFile";

        /// <summary>
        /// Project Audio infos key.
        /// </summary>
        public const string AudioInfos = "audioInfo";
    }
}
