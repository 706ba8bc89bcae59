/*
 * Holds child controls in a dictionary keyed by their Name and flattens them for lookup and for
 * key/value export. Add renames a child whose name is already taken by appending an underscore and
 * a counter. GetControls walks the tree depth first, starting with the container itself.
 * GetKeysValues concatenates the pairs every child reports. The non-generic ContentControl fixes T
 * to IControl, ValueOfControl, PresetValueOfControl and Section build on it, and Section adds an
 * expandable flag that raises property change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zennevia.Settings.DataModels
{
    /// <summary>
    /// <see cref="Control"/> qui contient d'autres contrôles.
    /// </summary>
    public class ContentControl<T> : Control, IContentControl<T> where T : IControl
    {
        private Dictionary<string, T> _controls;
        protected Dictionary<string, T> ControlsDictionnary
        {
            get
            {
                // Created on first access; every member reads the dictionary through this
                // property, never through _controls directly.
                if (_controls == null)
                {
                    _controls = new Dictionary<string, T>();
                }
                return _controls;
            }
        }

        /// <summary>
        /// Retourne une liste de <see cref="IControl"/>
        /// </summary>
        public IList<T> Items
        {
            // Builds a new list on each read, so adding to or removing from it does not change the
            // dictionary; Add is the way in.
            get { return ControlsDictionnary.Values.ToList(); }
        }

        /// <summary>
        /// Static, so one counter is shared by every container with the same T, and suffixes keep
        /// rising across containers.
        /// </summary>
        private static int _uniqueKey = 0;


        public void Add(T control)
        {
            // A null control is ignored.
            if (control != null)
            {
                if (ControlsDictionnary.ContainsKey(control.Name))
                {
                    // Example: with "Size" already stored and the counter at 3, the control's own
                    // Name becomes "Size_3" before it is added.
                    control.Name = control.Name + "_" + (_uniqueKey++);
                }
                ControlsDictionnary.Add(control.Name, control);
            }
     
        }

        public IEnumerable<IControl> GetControls()
        {
            yield return this;
            foreach (var control in Items)
            {
                // Only ContentControl<T> children are recursed into, and their GetControls yields
                // the child itself before its own children.
                var contentControl = control as ContentControl<T>;

                if (contentControl != null)
                {
                    foreach (IControl v  in contentControl.GetControls())
                    {
                        yield return v;
                    }
                } 
                else
                {
                    yield return  control;
                }

            }
        }


        public override IEnumerable<Collections.Tuple<string, object>> GetKeysValues()
        {

            foreach (var item in Items.OfType<IControl>())
            {
                // Skips the container if it holds itself, which would otherwise recurse without
                // end; the container's own Control pairs are never emitted here.
                if (item != this)
                {
                    foreach (var v in item.GetKeysValues())
                    {
                        yield return v;
                    }
                }
                
            }

        }
    }

    /// <summary>
    /// <see cref="ContentControl"/> qui contient des <see cref="Control"/>
    /// </summary>

    public class ContentControl : ContentControl<IControl>, IContentControl
    {

    }

    /// <summary>
    /// <see cref="ContentControl"/> qui contient des <see cref="Control"/> et une valeur (<see cref="Control.GetValue"/>)
    /// </summary>
    public class ValueOfControl : ContentControl, IValueOfControl
    {

    }

    /// <summary>
    /// <see cref="ContentControl"/> qui contient des <see cref="Control"/> et des valeurs predefinis (<see cref="Control.PresetValues"/>)
    /// </summary>
    public class PresetValueOfControl : ValueOfControl, IPresetValueOfControl
    {
    
    }

    /// <summary>
    /// <see cref="ContentControl"/> qui contient des <see cref="Control"/> expandable
    /// </summary>
    public class Section : ContentControl, ISection
    {
        private bool _isExpanded = false;
        public bool IsExpanded {
            get{
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                // Raised on every set, even when the value does not change.
                OnPropertyChanged("IsExpanded");
            }
        }


        public override IEnumerable<Collections.Tuple<string, object>> GetKeysValues()
        {
            return base.GetKeysValues();
        }
         
    }
}
