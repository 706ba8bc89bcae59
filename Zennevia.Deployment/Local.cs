namespace Zennevia.Deployment
{
    /// <summary>
    /// Local settings of the deployed program.
    /// </summary>
    public static class Local
    {
        /// <summary>
        /// Reset Settings. No local setting is kept yet, so there is nothing to reset.
        /// </summary>
        public static void Reset()
        {
        }
    }
}
