namespace Zennevia.Wpf.Themes
{
    /// <summary>
    /// Keys of the resources every theme defines.
    /// </summary>
    public static class ResourcesKeys
    {
        /// <summary>
        /// Brush of normal text.
        /// </summary>
        public const string NormalTextBrush = "NormalTextBrush";
    }
}
