/*
 * Contract for a settings container: a root control and a registry mapping each name to one or
 * more controls. Hidden controls are added separately, and values load from and export to a
 * key-value dictionary.
 */
using System.Collections.Generic;
using Zennevia.Settings.DataModels;

namespace Zennevia.Settings
{
    public interface ISettings
    {
        string Id
        {
            get;
            set;
        }

        Dictionary<string, List<IControl>> Controls
        {
            get;
        }

        IControl Control
        {
            get;
            set;
        }

        string FileName
        {
            get;
            set;
        }

        void Init(Dictionary<string, object> values);
        Dictionary<string, object> ToDictionary();
        IEnumerable<IControl> GetControls();
        void AddHiddenControl(IControl control);
        IEnumerable<IControl> GetHiddenControls();
    }
}
