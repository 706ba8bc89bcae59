/*
 * Abstract factory for IShellFile objects whose concrete class is chosen at run time from
 * settings. The Factory property builds that instance on first read and caches it in the static
 * _factory. Callers such as FileConverter then ask it for files through CreateFile.
 */
using System;
using System.Reflection;
using Zennevia.IO;
namespace Zennevia.MediaManager.IO.Shell
{
    public abstract class ShellFactory
    {
        
        #region Attributes

        static ShellFactory _factory;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the shell factory
        /// </summary>
        public static ShellFactory Factory
        {
            get
            {
                if (_factory == null)
                {

                    string factoryClass = Properties.Settings.Default.ShellFactory;
                    // On XP, the XpShellFactory setting replaces the default ShellFactory class
                    // name.
                    if (OperatingSystem.Name == "XP")
                    {
                        factoryClass = Properties.Settings.Default.XpShellFactory;
                    }


                    Assembly assembly = Assembly.GetExecutingAssembly();
                    // The type is looked up by name only in this assembly. If it is not found,
                    // CreateInstance returns null, so _factory stays null and the lookup is
                    // retried on the next read.
                    _factory = (ShellFactory)assembly.CreateInstance(factoryClass);
                }
                return _factory;
            }
        }
        #endregion

        /// <summary>
        /// Create a ishell file with a specific path
        /// </summary>
        /// <param name="fullName">The path to open</param>
        /// <returns></returns>
        public abstract IShellFile CreateFile(string fullName);
    }
}
