/*
 * Subtype of DelayRangeSlider that adds no members or behaviour.
 */
namespace Zennevia.Settings.DataModels
{
    public class InOutDisappear : DelayRangeSlider
    {
        public InOutDisappear()
            : base()
        {
        }
    }
}
