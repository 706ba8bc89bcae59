/*
 * Keeps two registries of sources. The static constructor reads the LinqSources setting and
 * instantiates one prototype per key in _sourcesConfig; CreateSource hands out clones of those
 * prototypes. Separately, the settings-backed Sources map holds added sources grouped by Name. Add
 * and Remove change that map and save settings, and GetSources reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Zennevia.MediaManager.IO;
using Zennevia.MediaManager.IO.Shell;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Zennevia.IO;

namespace Zennevia.MediaManager
{
    public static class SourceController
    {
        #region Field

        /// <summary>
        /// Maps a configured key to the prototype instance that CreateSource clones.
        /// </summary>
        private static Dictionary<string, SourceBase>  _sourcesConfig = new Dictionary<string,SourceBase>();
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes static members of the <see cref="SourceController"/> class.
        /// </summary>
        static SourceController()
        {
            // Add all available sources
            var sources = Properties.Settings.Default.LinqSources.Cast<string>()
                .Select(source => source.Split(';'))
                .Where(s => s.Count() == 2)
                .Select(s => new { SourceKey = s[0], SourceClassName = s[1] });
            
            // Only entries with exactly one ';' reach this loop, split into key and class name.
            // Entries with no separator or with several are skipped silently.
            foreach(var tuple in sources)
            {
                try
                {
                    // An unresolvable type name makes CreateInstance throw. A type that is not a
                    // SourceBase is stored as a null prototype. A repeated key makes Add throw. If
                    // the policy rethrows, the static constructor fails and the class cannot be
                    // used.
                    SourceBase newSource = Activator.CreateInstance(Type.GetType(tuple.SourceClassName)) as SourceBase;
                    _sourcesConfig.Add(tuple.SourceKey, newSource);
                }
                catch (Exception ex)
                {
                    bool rethrow = ExceptionPolicy.HandleException(ex, "Logging Policy");
                    if (rethrow)
                    {
                        throw;
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Settings-backed map from source name to the list of sources added under that name.
        /// </summary>
        private static SourceSettings Sources
        {
            get
            {
                // Creates an empty map on first use; it is saved only by a later Add or Remove.
                if (Properties.Settings.Default.Sources == null)
                {
                    Properties.Settings.Default.Sources = new SourceSettings();
                }
                return Properties.Settings.Default.Sources;
            }

        }

        /// <summary>
        /// Add a source in settings.
        /// If source was not saved in settings.settings, create an instance
        /// </summary>
        /// <param name="source">source added</param>
        public static void Add(SourceBase source)
        {
            // Sources are grouped by Name, and a new name gets an empty list first.
            if (!Sources.ContainsKey(source.Name))
            {
                Sources.Add(source.Name, new List<SourceBase>());
            }

            // The source was saved in settings.settings
            if (!Sources[source.Name].Contains(source))
                Sources[source.Name].Add(source);
            else
                throw new ArgumentException("Source has been already added!");

            // Saved only after a successful add; a duplicate throws before saving.
            Zennevia.MediaManager.Properties.Settings.Default.Save();
        }

        public static bool Exists(SourceBase source)
        {
            bool result = false;

            // A null source is rejected with an explicit NullReferenceException.
            if (source == null)
            {
                throw new NullReferenceException("Source can not be null");
            }

            // True only when the name's group exists and its list contains this source.
            if (Sources.ContainsKey(source.Name) && Sources[source.Name].Contains(source))
            {
                result = true;
            }
            return result;
        }

        public static IShellSource CreateSource(string sourceKey)
        {
            if(!_sourcesConfig.ContainsKey(sourceKey))
            {
                throw new KeyNotFoundException(string.Format("This source {0} does not exist", sourceKey));
            }

            // The clone is cast with as, so a prototype that is not an IShellSource returns null.
            return _sourcesConfig[sourceKey].Clone() as IShellSource;
        }

        public static SourceBase CreateSource(string sourceKey, params object[] parameters)
        {
            if (!_sourcesConfig.ContainsKey(sourceKey))
            {
                throw new KeyNotFoundException(string.Format("This source {0} does not exist", sourceKey));
            }

            SourceBase result = _sourcesConfig[sourceKey].Clone() as SourceBase;
            // Parameters go to the clone, so the prototype in _sourcesConfig itself is not
            // initialized. A null clone fails here.
            result.Initialize(parameters);
            return result;
        }



        public static IList<SourceBase> GetSources(string name)
        {
            // Returns the stored list itself; an unknown name throws KeyNotFoundException from the
            // dictionary indexer.
            return Sources[name];
        }

        public static IList<SourceBase> GetSources()
        {
            IEnumerable<SourceBase> allSources = new List<SourceBase>();
            foreach (List<SourceBase> sources in Sources.Values)
            {
                allSources = allSources.Concat(sources);
            }
            // Flattens every group in dictionary order into a new list; an empty map gives an
            // empty list.
            return allSources.ToList<SourceBase>();
        }

        public static List<string> GetSourcesKeys()
        {
            // These are the prototype keys from LinqSources, not the names of added sources.
            return _sourcesConfig.Keys.ToList();
        }

        public static void Remove(SourceBase source)
        {
            // The missing-name and missing-source cases throw separately, each before anything is
            // changed.
            if (!Sources.ContainsKey(source.Name))
            {
                throw new ArgumentException( string.Format("This source {0} does not exist", source.Name));
            }

            if (!Sources[source.Name].Contains(source))
            {
                throw new ArgumentException( string.Format("This source {0} does not exist", source.ToString()));
            }
            // An emptied group stays in the map under its name.
            Sources[source.Name].Remove(source);
            Zennevia.MediaManager.Properties.Settings.Default.Save();
        }

    }
}
