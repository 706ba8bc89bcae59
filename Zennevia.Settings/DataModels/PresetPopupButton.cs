/*
 * Popup button whose items are presets. Choosing one copies each child of the preset onto every
 * visible control registered under the same name in the owning Settings. SetPresetCommand invokes
 * SetPreset, which queues the copy on the calling thread's dispatcher instead of running it
 * immediately. The SelectedItem setter also tracks the last selection that was not one of the
 * custom values.
 */
using System.Windows.Input;
using Zennevia.Collections;
using Zennevia.Wpf.Commands;
using System.Windows.Threading;
using System.Linq;

namespace Zennevia.Settings.DataModels
{
    public class PresetPopupButton : PopupButtonBase, IPresetPopupButton
    {
        ICommand _setPresetCommand;

        /// <summary>
        /// Selection values treated as custom rather than as a preset to record.
        /// </summary>
        string[] CUSTOM_PRESET = { "custom", "colorCustom" };

        public override IControl SelectedItem 
        { 
            get
            {
                return base.SelectedItem;
            }
            set 
            {
                base.SelectedItem = value;

                // A selection is recorded unless its value is a custom marker, or it is recorded
                // anyway when nothing is recorded yet. A selection that is not a
                // PresetValueOfControl records null.
                if ((base.SelectedItem != null && !CUSTOM_PRESET.Contains(base.SelectedItem.Value)) || _lastPreset == null)
                    _lastPreset = base.SelectedItem as PresetValueOfControl;
            }
        }

        public ICommand SetPresetCommand
        {
            get { return _setPresetCommand; }
            set { _setPresetCommand = value; }
        }

        public PresetPopupButton()
        {
            _setPresetCommand = new DelegateCommand<PresetValueOfControl>(SetPreset);
        }

        PresetValueOfControl _lastPreset;
        /// <summary>
        /// Targets are only registered controls whose Hidden is exactly false; null or true skips
        /// them. Preset children with no name or an unregistered name are ignored. Settings must be
        /// set, or reading Controls throws.
        /// </summary>
        internal void InitPreset(PresetValueOfControl preset)
        {
            foreach (var control in preset.GetControls())
            {
                var controls = Settings.Controls;

                if (control.Name != null
                    && controls.ContainsKey(control.Name))
                {
                    var ctrls = controls[control.Name];

                    foreach (var ctrl in ctrls)
                    {
                        if (ctrl.Hidden.HasValue)
                        {
                            if (!ctrl.Hidden.Value)
                                ctrl.Copy(control);
                        }
                    }

                }
            }
        }

        public void SetPreset(PresetValueOfControl preset)
        {
            // The CurrentDispatcher belongs to the calling thread, so the copy runs after
            // SetPreset returns, once that thread's dispatcher processes the queue.
            Dispatcher.CurrentDispatcher.BeginInvoke(
                 new System.Action(() => 
                {
                    InitPreset(preset);
                }));
        }
    }
}
