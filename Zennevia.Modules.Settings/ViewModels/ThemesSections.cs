using Zennevia.Collections;

namespace Zennevia.Modules.Settings.ViewModels
{
    /// <summary>
    /// Saved section states: settings Id, then section title, to its details. Stored as XML in the
    /// user settings.
    /// </summary>
    public class ThemesSections : SerializableDictionary<string, SerializableDictionary<string, SectionDetails>>
    {
    }
}
