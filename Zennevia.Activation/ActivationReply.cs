using System;
using System.Linq;

namespace Zennevia.Activation
{
    /// <summary>
    /// Reads the activation server's answers. Kept apart from Licence, whose static constructor
    /// needs ClickOnce.
    /// </summary>
    internal static class ActivationReply
    {
        /// <summary>
        /// Maps the server's answer to a status: a failed request gives Error, an answer that is
        /// the name of a status (in any case) gives that status, anything else gives Failed.
        /// </summary>
        internal static ActivationEnum ParseReply(string response, Exception error)
        {
            if (error != null)
                return ActivationEnum.Error;

            // Only names count: Enum.Parse would also take a number such as "1".
            string statusName = Enum.GetNames(typeof(ActivationEnum)).FirstOrDefault(item => string.Equals(item, (response ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase));
            if (statusName == null)
                return ActivationEnum.Failed;

            return (ActivationEnum)Enum.Parse(typeof(ActivationEnum), statusName);
        }
    }
}
