namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// A script call on a hosted page: the function name, its arguments, and what it returned.
    /// </summary>
    public interface IScript
    {
        /// <summary>
        /// Gets or sets the arguments.
        /// </summary>
        object[] Params { get; set; }

        /// <summary>
        /// Gets or sets the name of the script function.
        /// </summary>
        string ScriptName { get; set; }

        /// <summary>
        /// Gets or sets the value the script returned.
        /// </summary>
        object Result { get; set; }
    }
}
