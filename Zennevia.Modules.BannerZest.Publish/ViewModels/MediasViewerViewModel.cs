using Zennevia.BannerZest.Projects;
using System;

namespace Zennevia.Modules.BannerZest.Publish.ViewModels
{
    /// <summary>
    /// ViewModel used to display a MediasViewerTypeEnum
    /// </summary>
    public class MediasViewerViewModel
    {
        /// <summary>
        /// Media viewer type this row represents; the view model is a plain holder with no change
        /// notification, so set it before binding.
        /// </summary>
        private MediasViewerType _type;
        /// <summary>
        /// Gets or sets the type of the MediasViewerTypeEnum type.
        /// </summary>
        /// <value>The type.</value>
        public MediasViewerType Type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Caption shown for the viewer type; changes after binding are not pushed to the UI
        /// because no property change is raised.
        /// </summary>
        private String _name;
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
