/*
 * Pairs a nullable hidden flag with a read-only WPF Visibility value.
 */
using System.Windows;

namespace Zennevia.Settings.DataModels
{
    public interface IVisibility
    {
        bool? Hidden
        {
            get;
            set;
        }
        Visibility Visibility
        {
            get;
        }
    }
}
