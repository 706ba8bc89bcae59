/*
 * Contract for a numeric slider with a range, a Type string, a Unity string and a read-only snap
 * flag.
 */
using System;

namespace Zennevia.Settings.DataModels
{
    public interface ISlider : IControl
    {
        double Max
        {
            get;
            set;
        }
        double Min
        {
            get;
            set;
        }
        string Type
        {
            get;
            set;
        }
        string Unity
        {
            get;
            set;
        }
        bool IsSnap
        {
            get;
        }
    }
}
