/*
 * Contract for a range control with start, end, delay and time-end-duration values.
 */
namespace Zennevia.Settings.DataModels
{
    public interface IDelayRangeSlider : IControl
    {
        string StartName
        {
            get;
            set;
        }
        object StartValue
        {
            get;
            set;
        }
        string EndName
        {
            get;
            set;
        }
        object EndValue
        {
            get;
            set;
        }
        /// <summary>
        /// Each value is paired with the key name it is stored and looked up under.
        /// </summary>
        string DelayName
        {
            get;
            set;
        }
        object DelayValue
        {
            get;
            set;
        }
        string TimeEndDurationName
        {
            get;
            set;
        }
        object TimeEndDurationValue
        {
            get;
            set;
        }
    }
}
