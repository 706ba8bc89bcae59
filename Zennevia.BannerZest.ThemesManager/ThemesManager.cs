/*
 * Declares a ThemesManager class that has no state and only an empty constructor.
 */
namespace Zennevia.BannerZest.ThemesManager
{
    public class ThemesManager
    {
        #region Constructors

        public ThemesManager()
        {
        }
        #endregion
    }
}
