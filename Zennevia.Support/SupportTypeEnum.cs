/*
 * Three support request kinds, numbered from one rather than zero. IntToSupportTypeEnum relies on
 * that offset.
 */
namespace Zennevia.Support
{
    public enum SupportTypeEnum
    {
        BugReport = 1,
        Feature = 2,
        Support = 3
    }
}
