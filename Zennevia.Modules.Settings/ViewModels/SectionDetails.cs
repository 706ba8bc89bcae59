namespace Zennevia.Modules.Settings.ViewModels
{
    /// <summary>
    /// Saved expand state of one section, found by its title.
    /// </summary>
    public class SectionDetails
    {
        public string Name { get; set; }

        public bool IsExpanded { get; set; }
    }
}
