/*
 * Declares a single enum of named activation outcome codes; it holds no logic.
 */
namespace Zennevia.Activation
{
    public enum ActivationEnum
    {
        /// <summary>
        /// Members have no explicit values, so they number from zero: Failed is 0 and is also any
        /// unset field's default.
        /// </summary>
        Failed,
        Succeed,
        ActivationLimitExceed,
        NearActivationLimit,
        ConfirmEmail,
        BadAddress,
        BadOldAddress,
        BadSerial,
        BadOldSerial,
        NeedOldSerial,
        BadApplication,
        InvalidRegistration,
        InvalidEmail,
        Expired,
        Error
    }
}
