/*
 * Holds the field keys of a support report as string constants, so each key, such as "idType" or
 * "vOS", is spelled in one place.
 */
namespace Zennevia.Support
{
    using System;

    public class SupportToken
    {
        #region Constants

        /// <summary>
        /// Callers use these exact string values as keys, so editing a value changes the key
        /// everywhere it is used.
        /// </summary>
        public const string Type = "idType";
        public const string Software = "idSoftware";
        public const string ShortSummary = "summary";
        public const string Description = "description";
        public const string Locale = "locale";
        public const string Build = "build";
        public const string OS = "OS";
        public const string OSVersion = "vOS";
        public const string Platform = "platform";
        public const string FashPlayerVersion = "vFlashPlayer";
        public const string Mail = "mail";
        public const string Priority = "priority";
        public const string PostedBy = "postedBy";

        #endregion Constants

    }
}
