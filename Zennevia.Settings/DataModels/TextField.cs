/*
 * Text entry control with no behaviour beyond Control.
 */
namespace Zennevia.Settings.DataModels
{
    public class TextField : Control, ITextField
    {
        public TextField()
            : base()
        {

        }
    }
}
