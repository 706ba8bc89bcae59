namespace RendaLin.ViewModels
{
    /// <summary>
    /// Data context of the shell window; the shell binds nothing of its own yet.
    /// </summary>
    public class ShellViewModel
    {
    }
}
