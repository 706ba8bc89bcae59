namespace Zennevia.Modules.BannerZest.Publish.ViewModels
{
    /// <summary>
    /// ViewModel used to display a MediasExtensionsEnum.
    /// </summary>
    public class MediasExtensionsViewModel
    {
        /// <summary>
        /// Stored as a plain string rather than an enum, so any extension text is accepted and
        /// nothing here checks its format.
        /// </summary>
        private string _mediasExtensions;
        /// <summary>
        /// Gets or sets the type of the MediasExtensionsEnum.
        /// </summary>
        /// <value>The type.</value>
        public string MediasExtension
        {
            get
            {
                return _mediasExtensions;
            }

            set
            {
                _mediasExtensions = value;
            }
        }

        /// <summary>
        /// Label shown for the extension entry; it is independent of MediasExtension, so both must
        /// be set to keep a list row meaningful.
        /// </summary>
        private string _name;
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }
    }
}
