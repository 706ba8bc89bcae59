namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// The buttons of a <see cref="TaskDialog"/>.
    /// </summary>
    public enum TaskDialogButton
    {
        /// <summary>One OK button.</summary>
        OK,
        /// <summary>Same as <see cref="OK"/>.</summary>
        Ok = OK,
        /// <summary>Yes and No.</summary>
        YesNo,
        /// <summary>OK and Cancel.</summary>
        OkCancel,
        /// <summary>The three caller-named buttons: the first closes, the second is the other choice, the third continues.</summary>
        Continue
    }

    /// <summary>
    /// The answer of a <see cref="TaskDialog"/>. No, Cancel, the first button of
    /// <see cref="TaskDialogButton.Continue"/> and closing the window give <see cref="Close"/>.
    /// </summary>
    public enum TaskDialogResult
    {
        /// <summary>OK, or the second button of <see cref="TaskDialogButton.Continue"/>.</summary>
        OK,
        /// <summary>Same as <see cref="OK"/>.</summary>
        Ok = OK,
        /// <summary>Yes.</summary>
        Yes,
        /// <summary>No choice made.</summary>
        Close,
        /// <summary>The third button of <see cref="TaskDialogButton.Continue"/>.</summary>
        Continue
    }

    /// <summary>
    /// The icons of a <see cref="TaskDialog"/>, taken from the system icons.
    /// </summary>
    public enum TaskDialogIcon
    {
        None,
        Error,
        Warning,
        Information,
        Question,
        Shield,
        Stop
    }
}
