namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Represents keys used in PList.xml medias files (whereAreTheMediasKey)
    /// </summary>
    public static class MediaKeys
    {
        #region Constants
        /// <summary>
        /// Media convert to PNG key.
        /// </summary>
        public const string ConvertToPNG = "convert-to-png";

        /// <summary>
        /// Media file name key.
        /// </summary>
        public const string FileName = "fileName";

        /// <summary>
        /// Media ID key.
        /// </summary>
        public const string Id = "id";

        /// <summary>
        /// Media is valid key.
        /// </summary>
        public const string IsValid = "isValid";

        /// <summary>
        /// Medias array key.
        /// </summary>
        public const string MediaArray = "AFBZMediaArray";

        /// <summary>
        /// Media name key.
        /// </summary>
        public const string Name = "name";

        /// <summary>
        /// Media path key.
        /// </summary>
        public const string Path = "path";

        /// <summary>
        /// Media text key.
        /// </summary>
        public const string SubTitle = "subtitle";

        /// <summary>
        /// Media theme ID key.
        /// </summary>
        public const string ThemeId = "AFBZThemeId";

        /// <summary>
        /// Media themes settings key.
        /// </summary>
        public const string ThemesSettings = "AFBZParameters";

        /// <summary>
        /// Media URL key.
        /// </summary>
        public const string URL = "url";

        /// <summary>
        /// Media UTI key.
        /// </summary>
        public const string UTI = "UTI"; 
        #endregion
    }
}
