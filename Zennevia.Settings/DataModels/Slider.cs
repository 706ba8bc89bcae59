/*
 * Numeric slider data model. Snapping and tick display derive from Type and the range, and Init
 * parses the value with a dot decimal separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Controls.Primitives;

namespace Zennevia.Settings.DataModels
{
    public class Slider : Control, ISlider
    {
        public double Max
        {
            get;
            set;
        }
        public double Min
        {
            get;
            set;
        }
        public string Type
        {
            get;
            set;
        }
        public string Unity
        {
            get;
            set;
        }

        public bool IsSnap
        {
            get
            {
                return Type == "int";
            }
        }

        public TickPlacement TickPlacement
        {
            get
            {
                // Ticks are shown only for snapping sliders spanning 20 or less. For example, an
                // int slider from 0 to 10 gets TopLeft, while one from 0 to 30 gets None.
                return (IsSnap && (Max - Min <= 20d))? TickPlacement.TopLeft : TickPlacement.None;
            }
        }

        public int TickFrequency
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Does not call base.Init, so only the value under Name is read. The fixed "." separator
        /// parses "0.5" as 0.5 in any culture. A missing key leaves Value unchanged.
        /// </summary>
        public override void Init(Dictionary<string, object> values)
        {
            if (values.Keys.Contains(Name))
                Value = Convert.ToDouble(values[Name], new NumberFormatInfo { NumberDecimalSeparator = "." } );
        }
    }
}
