/*
 * Concrete type for the name-to-source-list map that SourceController keeps in
 * Properties.Settings.Default.Sources.
 */
using System.Collections.Generic;
using Zennevia.Collections;

namespace Zennevia.MediaManager
{
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class SourceSettings : SerializableDictionary<string, List<SourceBase>>
    {
    }
}
