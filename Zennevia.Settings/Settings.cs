using System;
using System.Collections.Generic;
using System.Linq;
using Zennevia.Collections;
using Zennevia.Settings.DataModels;


namespace Zennevia.Settings
{
    /// <summary>
    /// Holds a root control and a registry mapping control names to lists of controls. GetControls
    /// and Init reach the children one level down when the root is a ContentControl, and otherwise
    /// use the root alone. ToDictionary exports the root's key-value pairs. For a repeated key it
    /// takes the first visible control registered under that name, then appends values of hidden
    /// controls whose keys are still absent.
    /// </summary>
    public class Settings : ISettings
    {
        internal string _fileName;
        public string Id
        {
            get;
            set;
        }
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        IControl _control;
        Dictionary<string, List<IControl>> _controls;

        /// <summary>
        /// Names in the order they were added; each one has an entry in Controls.
        /// </summary>
        protected List<string> _hiddenControls = new List<string>();

        public Dictionary<string, List<IControl>> Controls
        {
            get
            {
                // Created on first access, so Controls never returns null.
                if (_controls == null)
                    _controls = new Dictionary<string, List<IControl>>();

                return _controls;
            }

        }

        public IControl Control
        {
            get
            {
                return _control;
            }
            set
            {
                _control = value;
            }
        }

        public void AddHiddenControl(IControl control)
        {
            // A name that is already registered makes the call do nothing: the control is neither
            // listed as hidden nor stored.
            if (!Controls.ContainsKey(control.Name))
            {
                _hiddenControls.Add(control.Name);
                Controls.Add(control.Name, new List<IControl> { control });
            }
        }

        public IEnumerable<IControl> GetHiddenControls()
        {
            foreach (var hiddenControl in _hiddenControls)
            {
                // Returns the control AddHiddenControl placed first in that name's list.
                yield return Controls[hiddenControl].First();
            }
        }

        public IEnumerable<IControl> GetControls()
        {
            if (Control is ContentControl)
            {
                var cc = Control as ContentControl;

                foreach (var control in cc.GetControls())
                {
                    yield return control;
                }
            }
            else
            {
                // A null root also reaches this branch and yields a single null.
                yield return Control;
            }
        }

        public void Init(Dictionary <string,object> values)
        {
            if (Control is ContentControl)
            {
                var cc = Control as ContentControl;
                foreach (var control in cc.GetControls())
                {
                    control.Init(values);
                }
            }
            else
            {
                Control.Init(values);
            }
        }

        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> dic = new NSDictionary();

            foreach (var v in Control.GetKeysValues())
            {
                try
                {
                    // The first occurrence of a key is kept as is.
                    if (!dic.ContainsKey(v.Item1))
                    {
                        dic.Add(v.Item1, v.Item2);
                    }
                    else
                    {
                        // On a repeat, Hidden == false counts as visible and null counts as
                        // hidden. For example, if "speed" is registered as [A hidden, B visible],
                        // B.GetValue("speed") replaces the first value; with no visible control
                        // the first value stays.
                        var ctrl = Controls[v.Item1].Where((control) => { return control.Hidden != null ? !control.Hidden.Value : false; });
                        if (ctrl.Count() > 0)
                            dic[v.Item1] = ctrl.First().GetValue(v.Item1);
                    }
                }
                catch (Exception)
                {
                }
            }

            foreach(var v in _hiddenControls)
            {
                // Hidden controls fill only keys the tree did not produce, and they use Value
                // rather than GetValue.
                if (!dic.ContainsKey(v))
                    dic.Add(v, Controls[v].First().Value);
            }

            return dic;
        }

    }
}
