/*
 * Contract for a control that carries a separately named alpha value.
 */
using Zennevia.Settings.DataModels;


namespace Zennevia.Settings.DataModels
{
    public interface IAlphaColor : IControl
    {
        string AlphaName
        {
            get;
            set;
        }
        object AlphaValue
        {
            get;
            set;
        }
    }
}
