/*
 * Three feature priority levels with explicit values 0, 1 and 2.
 */
namespace Zennevia.Support
{
    public enum FeaturePriorityEnum
    {
        Nice = 0,
        Important = 1,
        Essential = 2
    }
}
