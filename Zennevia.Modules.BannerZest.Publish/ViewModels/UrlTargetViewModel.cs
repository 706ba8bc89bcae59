using Zennevia.BannerZest.Projects;

namespace Zennevia.Modules.BannerZest.Publish.ViewModels
{
    /// <summary>
    /// ViewModel used to display a TargetURLEnum
    /// </summary>
    public class UrlTargetViewModel
    {
        /// <summary>
        /// Holds whichever link target mode this entry stands for; the list pairs it with Name so a
        /// view can show text while binding the enum value.
        /// </summary>
        private TargetURLEnum _TargetUrl;
        /// <summary>
        /// Gets or sets the type of the TargetURLEnum type.
        /// </summary>
        /// <value>The type.</value>
        public TargetURLEnum TargetUrl
        {
            get
            {
                return _TargetUrl;
            }

            set
            {
                _TargetUrl = value;
            }
        }

        /// <summary>
        /// Display text for the target mode, kept apart from the enum so the label can differ from
        /// the enum member name.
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
