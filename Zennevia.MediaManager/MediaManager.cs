using Unity;
using Zennevia.MediaManager.DataAccessLayer.ADONet;
using Zennevia.MediaManager.DataAccessLayer;

namespace Zennevia.MediaManager
{
    public class MediaManager
    {
        #region Attributes

        /// <summary>
        /// One container shared by the whole process, created once by the static constructor before
        /// first use.
        /// </summary>
        protected static IUnityContainer _container;
        
        #endregion

        #region Constructors
        static MediaManager()
        {
            _container = new UnityContainer();
        }
        #endregion

        /// <summary>
        /// Get the Unity for <see cref="MediaManager"/>.
        /// </summary>
        public static IUnityContainer UnityContainer
        {
            // Always the same instance, so registrations made through it are visible to every
            // later resolve.
            get { return _container; }
        }
    }
}
