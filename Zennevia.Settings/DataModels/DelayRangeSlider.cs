/*
 * Data model for a range control with start and end values plus delay and time-end-duration
 * values, each stored under its own key name. The key names are assigned from outside. Init reads
 * only the delay and duration values, after the base init, and GetKeysValues emits the base pairs
 * followed by those two. GetValue answers for the delay and duration names itself and passes other
 * keys to the base class. StartValue and EndValue travel only through Copy.
 */
using System.Collections.Generic;
using System.Linq;
using Zennevia.Collections;
using Zennevia.Settings.DataModels;

namespace Zennevia.Settings.DataModels
{
    public class DelayRangeSlider : Control, IDelayRangeSlider
    {
        public string StartName
        {
            get;
            set;
        }
        public object StartValue
        {
            get;set;
        }
        public string EndName
        {
            get;
            set;
        }
        public object EndValue
        {
            get;
            set;
        }
        public string DelayName
        {
            get;
            set;
        }
        /// <summary>
        /// Writing this field directly skips the DelayValue change notification.
        /// </summary>
        protected object _delayValue;
        public object DelayValue
        {
            get
            {
                return this._delayValue;
            }
            set
            {
                this._delayValue = value;
                this.OnPropertyChanged("DelayValue");
            }
        }
        public string TimeEndDurationName
        {
            get;
            set;
        }
        protected object _timeEndDurationValue;
        public object TimeEndDurationValue
        {
            get
            {
                return this._timeEndDurationValue;
            }
            set
            {
                this._timeEndDurationValue = value;
                this.OnPropertyChanged("TimeEndDurationValue");
            }
        }

        /// <summary>
        /// Runs the base copy first. The four values are copied only when the source is a
        /// DelayRangeSlider, which includes InOutAppear and InOutDisappear. The key names are never
        /// copied, so the target keeps its own.
        /// </summary>
        public override void Copy(IControl c)
        {
            base.Copy(c);

            var ds = c as DelayRangeSlider;
            
            if (ds != null)
            {
                DelayValue = ds.DelayValue;
                TimeEndDurationValue = ds.TimeEndDurationValue;
                StartValue = ds.StartValue;
                EndValue = ds.EndValue;
            }
        }

        /// <summary>
        /// Exposes the base pairs so the iterator below can re-yield them.
        /// </summary>
        private IEnumerable<Tuple<string, object>>  GetKeysValuesEnumerator()
        {
            return base.GetKeysValues();
        }
        public override IEnumerable<Tuple<string, object>> GetKeysValues()
        {
            foreach (var v in GetKeysValuesEnumerator())
            {
                yield return v;
            }

            // Delay and duration pairs come after the base pairs, so in Settings.ToDictionary the
            // base pairs take a key first if the names collide.
            yield return new Tuple<string, object> { Item1 = DelayName, Item2 = DelayValue };
            yield return new Tuple<string, object> { Item1 = TimeEndDurationName, Item2 = TimeEndDurationValue };
        }
        public override List<string> GetNames()
        {
            // Lists all five key names, though GetKeysValues emits only the delay and duration
            // pairs beyond the base ones.
            return new List<string> { Name, StartName, EndName, DelayName, TimeEndDurationName };
        }
        public override void Init(Dictionary<string, object> values)
        {
            base.Init(values);

            // A missing key leaves the current value and raises no notification.
            if (values.Keys.Contains(DelayName))
                DelayValue = values[DelayName];
            if (values.Keys.Contains(TimeEndDurationName))
                TimeEndDurationValue = values[TimeEndDurationName];
        }
        public override object GetValue(string key)
        {
            if (key == DelayName)
                return DelayValue;

            if (key == TimeEndDurationName)
                return TimeEndDurationValue;

            return base.GetValue(key);
        }
    }
}
