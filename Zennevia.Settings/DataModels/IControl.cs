/*
 * Contract that every settings control meets: title, name, value, dependant flag, visibility,
 * change notification and its owning ISettings.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Zennevia.Collections;

namespace Zennevia.Settings.DataModels
{
    public interface IControl : IVisibility, INotifyPropertyChanged
    {
        string Title
        {
            get;
            set;
        }
        string Name
        {
            get;
            set;
        }
        object Value
        {
            get;
            set;
        }
        bool? Dependant
        {
            get;
            set;
        }

        /// <summary>
        /// Settings uses Init and GetKeysValues to load and export values, and PresetPopupButton
        /// uses Copy to apply presets.
        /// </summary>
        void Copy(IControl c);
        IEnumerable<Tuple<string, object>> GetKeysValues();
        List<string> GetNames();
        void Init(Dictionary<string, object> values);
        ISettings Settings
        {
            get;
            set;
        }
        object GetValue(string key);
    }
}
