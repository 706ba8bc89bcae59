using System;

namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// Plain holder: no value is checked, and Params and Result may be null.
    /// </summary>
    public class Script : IScript
    {

        #region Implementation of IScript

        /// <summary>
        /// Gets or sets the params.
        /// </summary>
        /// <value>The params.</value>
        public object[] Params { get; set; }
        /// <summary>
        /// Gets or sets the name of the script.
        /// </summary>
        /// <value>The name of the script.</value>
        public String ScriptName { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>The result.</value>
        public object Result { get; set; }

        #endregion

    }
}
