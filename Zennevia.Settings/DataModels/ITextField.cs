/*
 * Text entry control contract; it adds nothing beyond IControl.
 */
namespace Zennevia.Settings.DataModels
{
    public interface ITextField : IControl
    {
    }
}
