/*
 * Three bug priority levels with explicit values 0, 1 and 2.
 */
namespace Zennevia.Support
{
    public enum BugPriorityEnum
    {
        Minor = 0,
        Major = 1,
        Critical = 2
    }
}
