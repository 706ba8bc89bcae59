/*
 * String constants naming the keys and tags that describe settings controls: control kinds,
 * section and naming attributes, range and value attributes, visibility flags and colour keys.
 * Each constant's value is the exact text that gets matched, and several values differ from their
 * constant names.
 */
using System;

namespace Zennevia.Settings
{
    public static class ControlsTags
    {

        public const string ControlType = "control-type";
        public const string Content = "content";

        /// <summary>
        /// Control kind tags; some are lowercase and others are PascalCase.
        /// </summary>
        public const string Theme = "theme";
        public const string InOutAppear = "InOutAppear";
        public const string InOutDisappear = "InOutDisappear";
        public const string TextField = "TextField";
        public const string CheckBox = "CheckBox";
        public const string Slider = "Slider";
        public const string ValueOfControl = "ValueOfControl";
        public const string PopupButton = "PopupButton";
        public const string PresetValueOfControl = "PresetValueOfControl";
        public const string PresetPopupButton = "PresetPopupButton";
        public const string Section = "section";
        public const string Name = "name";
        public const string StartName = "startName";
        public const string EndName = "endName";

        public const string NamesAndValues = "namesAndValues";
        /// <summary>
        /// The values carry a trailing "E" that the constant names lack.
        /// </summary>
        public const string DelayName = "delayE";
        public const string TimeEndDurationName = "timeEndDurationE";
        public const string Title = "title";

        public const string Hidden = "hidden";
        public const string Dependant = "dependant";
        public const string Min = "min";
        public const string Max = "max";
        public const string Type = "type";
        public const string Value = "value";
        public const string StartValue = "startValue";
        public const string EndValue = "endValue";
        /// <summary>
        /// The word order is reversed between these names and their values.
        /// </summary>
        public const string AlphaValue = "valueAlpha";
        public const string NameAlpha = "nameAlpha";
        /// <summary>
        /// Color maps to "ColorWell", not to "Color".
        /// </summary>
        public const string Color = "ColorWell";
        public const string ColorAlpha = "ColorWellAlpha";

        public const string Unity = "unity";
    }
}
