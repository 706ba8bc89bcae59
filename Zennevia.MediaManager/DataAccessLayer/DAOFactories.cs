/*
 * Builds, once per process, a registry of DAO factory prototypes from the FactoryList setting,
 * where each entry has the form "name;assembly;class" and the class is created by reflection.
 * CreateFactory looks up a prototype by name, clones it and initializes the copy with the caller's
 * parameters, so callers get their own copy of the prototype's fields. Failures are passed to the
 * "Logging Policy" exception policy and rethrown only when that policy asks for it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;

namespace Zennevia.MediaManager.DataAccessLayer
{
    /// <summary>
    /// Midd layer for accessing DAOFactory implementations
    /// </summary>
    public static class DAOFactories
    {
        private static readonly Dictionary<string, DAOFactory> _factories = new Dictionary<string, DAOFactory>();

        static DAOFactories()
        {
            try
            {
                // Only entries that split into exactly three parts are kept, so "A;B;C" gives Name
                // A, AssemblyName B and ClassName C, while "A;B" is silently dropped.
                var factoriesInfo = from string factoriesList in Properties.Settings.Default.FactoryList
                                  let list = factoriesList.Split(';')
                                  where list.Count() == 3
                                  select new ClassInfo
                                  {
                                      Name = list[0],
                                      AssemblyName = list[1],
                                      ClassName = list[2]
                                  };

                foreach (var info in factoriesInfo)
                {
                    // Failures are caught per entry, so one entry with a bad assembly, or a
                    // repeated name that makes Add throw, is logged and the remaining entries
                    // still load.
                    try
                    {
                        Assembly assembly = Assembly.Load(info.AssemblyName);
                        // A class that is not found or not a DAOFactory yields null and is not
                        // registered, so CreateFactory reports its name as unknown.
                        DAOFactory factory = assembly.CreateInstance(info.ClassName) as DAOFactory;
                        if (factory != null)
                            _factories.Add(info.Name, factory);
                    }
                    catch (Exception exc)
                    {
                        if (ExceptionPolicy.HandleException(exc, "Logging Policy"))
                            throw;
                    }
                    
                }
            }
            catch (Exception exc)
            {
                // Covers failures outside a single entry, such as reading the setting itself.
                if (ExceptionPolicy.HandleException(exc, "Logging Policy"))
                    throw;
            }
        }
        public static DAOFactory CreateFactory(string factoryKeyName, params Object[] parameters)
        {
            if (_factories.ContainsKey(factoryKeyName) == false)
                throw new System.ArgumentException("Factory " + factoryKeyName + " does not exists.");

            if (factoryKeyName == null || factoryKeyName == String.Empty)
                throw new ArgumentNullException("factoryKeyName");
            
            // Clone is a MemberwiseClone, so fields are copied but the objects they reference are
            // shared with the registered prototype.
            DAOFactory newFactory = (DAOFactory)_factories[factoryKeyName].Clone();

            // A null or empty parameter list goes to the parameterless Initialize, and anything
            // else goes to the params overload.
            if (parameters == null || parameters.Count() == 0)
                newFactory.Initialize();
            else
                newFactory.Initialize(parameters);

       
            return newFactory;
        }

        private class ClassInfo
        {
            public string AssemblyName { get; set; }
            public string ClassName { get; set; }
            public string Name { get; set; }
        }

    }
}
